/*
 * Asynchronously opens a path, or opens it and selects it.
 */
using System.Threading.Tasks;

namespace Common.OS
{
    public interface IExplorer
    {
        Task OpenAsync(string path);

        Task OpenAndSelectAsync(string path);
    }
}
