namespace CameraCompanion.Devices.ProductInfo
{
    public enum ProductType
    {
        /// <summary>
        /// Unknown is the default value, used when the product type is not known.
        /// </summary>
        Unknown, 
        Camera, 
        DoorStation,
        Speaker,
        PritaRo,
        StrobeSiren, 
        IoModule,
        PeopleCounter,
        Device,
        Multisensor,
        IoGateway
    }
}
