/*
 * Contract for objects that can be destroyed and report whether they already were.
 */
namespace Holoville.GameCore.Interfaces
{
    public interface IDestroyable
    {
        bool destroyed { get; }
        void Destroy();
    }
}
