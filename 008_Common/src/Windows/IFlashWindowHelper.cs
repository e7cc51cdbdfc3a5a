/*
 * Declares a pair of calls that start and stop flashing a window.
 */
namespace Common.Windows;

public interface IFlashWindowHelper
{
    void StartFlashing();
    void StopFlashing();
}
