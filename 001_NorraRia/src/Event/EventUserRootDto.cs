/*
 * Immutable wrapper holding one EventUserDto as its User property.
 */
namespace NorraRia.Event
{
    public class EventUserRootDto
    {
        public EventUserRootDto(EventUserDto user)
        {
            User = user;
        }

        public EventUserDto User { get; }
    }
}
