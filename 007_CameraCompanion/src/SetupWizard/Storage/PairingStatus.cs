/*
 * Storage pairing result; Ok is first and so the default value.
 */
namespace CameraCompanion.SetupWizard.Storage
{
    public enum PairingStatus
    {
        Ok,
        DifferentSubnets,
        CannotPairWithAcr,
        CannotPairWithS3008
    }
}
