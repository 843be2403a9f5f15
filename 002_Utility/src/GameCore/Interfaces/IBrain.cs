namespace Holoville.GameCore.Interfaces
{
    /// <summary>
    /// A brain, which creates and initializes the systems it needs
    /// </summary>
    public interface IBrain
    {
    }
}
