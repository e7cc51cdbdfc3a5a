/*
 * Describes what to do with one device's disk encryption as an action plus an optional passphrase.
 * The object can't change once built. Only the NewPassphrase and UseCurrentPassphrase factories
 * store a passphrase. NotSupported, NoAction and Error leave Passphrase null, so callers must
 * check Action before reading it.
 */
using Common;
using Common.Extensions;
using System;

namespace CameraCompanion.SetupWizard.Passphrase
{
    internal sealed class DiskEncryptionInformation
    {
        /// <summary>
        /// The constructors are private so that every instance comes from a named factory, which
        /// ties each action to whether it carries a passphrase.
        /// </summary>
        private DiskEncryptionInformation(EncryptionAction action, string passphrase)
        {
            Action = action;
            Passphrase = passphrase;
        }

        private DiskEncryptionInformation(EncryptionAction action)
        {
            Action = action;
            Passphrase = null;
        }

        public string Passphrase { get; }
        public EncryptionAction Action { get; }

        public static DiskEncryptionInformation CreateWithNewPassphrase(string newPassphrase)
        {
            return new DiskEncryptionInformation(EncryptionAction.NewPassphrase, newPassphrase);
        }

        public static DiskEncryptionInformation CreateWithCurrentPassphrase(string currentPassphrase)
        {
            return new DiskEncryptionInformation(EncryptionAction.UseCurrentPassphrase, currentPassphrase);
        }

        public static DiskEncryptionInformation CreateNotSupported()
        {
            return new DiskEncryptionInformation(EncryptionAction.NotSupported);
        }

        public static DiskEncryptionInformation CreateNoAction()
        {
            return new DiskEncryptionInformation(EncryptionAction.NoAction);
        }

        public static DiskEncryptionInformation CreateError()
        {
            return new DiskEncryptionInformation(EncryptionAction.Error);
        }
    }
}
