/*
 * Declares a single parameterless Refresh operation for implementers to supply and callers to
 * invoke.
 */
namespace Refreshing
{
    public interface IRefreshable
    {
        void Refresh();
    }
}
