/*
 * Chooses the OAuth client id from the environment setting. The value "prod" in any letter case
 * selects the production id, and every other value falls back to the stage id.
 */
using System;
using CameraCompanion.Settings;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect.Private
{
	internal class ClientIdService : IClientIdService
	{
		private const string CompanionClientIdProd = "<prod-client-id>";
		private const string CompanionClientIdStage = "<stage-client-id>";

		private const string ProdIdentifier = "prod";

		private readonly INorraRiaEnvironmentSetting norraRiaEnvironmentSetting;

		public ClientIdService(INorraRiaEnvironmentSetting norraRiaEnvironmentSetting)
		{
			this.norraRiaEnvironmentSetting = norraRiaEnvironmentSetting;
		}

		public string ClientId
		{
			get
			{
				// For example, "PROD" and "prod" give the production id, while "stage" or
				// "disconnect" give the stage id.
				if (norraRiaEnvironmentSetting.Value.Equals(ProdIdentifier, StringComparison.OrdinalIgnoreCase))
				{
					return CompanionClientIdProd;
				}

				return CompanionClientIdStage;
			}
		}
	}
}
