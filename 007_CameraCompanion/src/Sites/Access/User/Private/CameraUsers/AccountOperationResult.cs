/*
 * Reports the result of an account operation across cameras. It is successful only when the
 * sequence of cameras that reported an error is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;

namespace CameraCompanion.Sites.Access.User.Private.CameraUsers
{
    internal class AccountOperationResult
    {
        private readonly IEnumerable<Camera> camerasWithError;

        public AccountOperationResult(IEnumerable<Camera> camerasWithError)
        {
            Parameter.RequiresNotNull(camerasWithError);
            this.camerasWithError = camerasWithError;
        }

        /// <summary>
        /// Any() enumerates the stored sequence on every read, so a lazy query passed in is
        /// evaluated again each time.
        /// </summary>
        public bool Successful => !camerasWithError.Any();
        public IEnumerable<Camera> CamerasWithError => camerasWithError;
    }
}
