/*
 * Exposes the configured VmsApiStage address, copied from the addresses setting once at
 * construction; every later read returns that captured value.
 */
namespace CameraCompanion.NorraRia.Private
{
    using global::NorraRia;

    internal class NorraRiaAddressProvider : INorraRiaAddressProvider
    {
        public NorraRiaAddressProvider(INorraRiaAddressesSetting norraRiaAddressesSetting)
        {
            this.VmsApiStage = norraRiaAddressesSetting.Value.VmsApiStage;
        }

        public string VmsApiStage { get; }
    }
}
