using System.Threading.Tasks;

namespace CameraCompanion.LiveView.Joystick
{
    /// <summary>
    /// Hands the newest added item to the next taker.
    /// </summary>
    internal interface IItemWaiter<T>
    {
        void Add(T item);

        Task<T> TakeAsync();
    }
}
