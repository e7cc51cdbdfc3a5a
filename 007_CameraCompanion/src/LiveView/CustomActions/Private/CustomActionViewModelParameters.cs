/*
 * Carries the rule name, camera, virtual port and action type to the custom action view model
 * factory; name must be non-blank and camera non-null, while port and type are stored unchecked.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using Telvonex.Core.Contracts;

    using CameraCompanion.Cameras;

    internal class CustomActionViewModelParameters
    {
        internal CustomActionViewModelParameters(string name, Camera camera, uint virtualPort, CustomActionType customActionType)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name);
            Parameter.RequiresNotNull(camera);

            this.Name = name;
            this.Camera = camera;
            this.VirtualPort = virtualPort;
            this.CustomActionType = customActionType;
        }

        public string Name { get; }
        public Camera Camera { get; }
        public uint VirtualPort { get; }
        public CustomActionType CustomActionType { get; }
    }
}
