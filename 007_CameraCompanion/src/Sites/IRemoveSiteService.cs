/*
 * Removes the current site, given a hosting view model, with a bool outcome.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Sites
{
    interface IRemoveSiteService
    {
        Task<bool> RemoveCurrentSiteAsync(IViewModelBase host);
    }
}
