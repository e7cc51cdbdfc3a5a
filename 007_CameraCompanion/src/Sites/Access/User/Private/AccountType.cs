namespace CameraCompanion.Sites.Access.User.Private
{
    enum AccountType
    {
        /// <summary>
        /// Distributor or integrator
        /// </summary>
        Operator, 
        Viewer
    }
}
