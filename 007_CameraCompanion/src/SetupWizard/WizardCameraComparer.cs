/*
 * Treats two wizard cameras as equal when their serial numbers match, or when both are null. A
 * null camera hashes to zero.
 */
using System.Collections.Generic;

namespace CameraCompanion.SetupWizard
{
	public class WizardCameraComparer : IEqualityComparer<WizardCamera>
	{
		public bool Equals(WizardCamera x, WizardCamera y)
		{
			return x?.SerialNumber == y?.SerialNumber;
		}

		public int GetHashCode(WizardCamera obj)
		{
			return obj?.SerialNumber.GetHashCode() ?? default(int);
		}
	}
}
