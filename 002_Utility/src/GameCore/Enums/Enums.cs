/*
 * Enumerations of application states and platform kinds; Game dispatches an ApplicationStateChange
 * event whenever its ApplicationState value actually changes.
 */
namespace Holoville.GameCore.Enums
{
    public enum ApplicationState
    {
        Startup,
        LoadingLevel,
        /// <summary>
        /// Lasts three frames after a load, plus any hint reading.
        /// </summary>
        WaitingForLoadedLevelToBeReady,
        Ready,
        Quitting
    }

    public enum GenericPlatformType
    {
        Editor,
        Executable, // Windows, Linux, OSX
        Webplayer,
        Mobile
    }
    
    public enum PlatformType
    {
        Editor,
        WindowsExecutable,
        LinuxExecutable,
        OSXExecutable,
        Webplayer,
        Android,
        iOS,
        Ouya
    }
}
