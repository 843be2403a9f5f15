/*
 * Debug modes; the editor copies the global options' choice into PMDebug.debugMode when a
 * PoolOperator awakes.
 */
namespace Holoville.HOPoolOperatorV2.Core
{
    enum DebugMode
    {
        Off,
        WarningsOnly,
        Normal,
        Verbose
    }
}
