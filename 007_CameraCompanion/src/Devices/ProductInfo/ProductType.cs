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
        IoGateway,

        // Named only by ErrorCountService, which counts their errors; the parser gives none of them.
        Aiwa,
        Linea,
        Cito,
        Sentry,
        Fosforo,
        S3008
    }
}
