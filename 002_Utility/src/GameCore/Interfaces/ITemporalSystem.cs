namespace Holoville.GameCore.Interfaces
{
    /// <summary>
    /// A system that lives only as long as its brain, which destroys it
    /// </summary>
    public interface ITemporalSystem : ISystem, IDestroyable
    {
    }
}
