/*
 * Disposable collaborator view model exposing id, email and display name.
 */
using Telvonex.UI.Mvvm;
using System;

namespace CameraCompanion.Sites.UserAccess.Private
{
    interface ICollaboratorViewModel : IDisposable
    {
        string Id { get; }
        string Email { get; }
        string DisplayName { get; }
    }
}
