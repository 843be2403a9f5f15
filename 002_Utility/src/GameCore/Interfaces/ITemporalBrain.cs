namespace Holoville.GameCore.Interfaces
{
    /// <summary>
    /// A brain that lives only as long as its scene
    /// </summary>
    public interface ITemporalBrain : IBrain, IDestroyable
    {
    }
}
