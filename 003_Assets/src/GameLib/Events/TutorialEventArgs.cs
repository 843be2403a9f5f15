/*
 * Event data naming which of two tutorial-box transitions occurred, either opening or closed, with
 * the type set once by the constructor since its setter is private.
 */
using System;

namespace Holoville.GameLib.Events
{
	public class TutorialEventArgs:EventArgs
	{
		// ***ATTRIBUTES______________________________________________
		public EType type { get; private set; } 

		public TutorialEventArgs(TutorialEventArgs.EType type)
		{
			this.type = type;
		}
		
    	// ------------------------------------------------------------------------
		// ENUM
		
		public enum EType {
			OpeningTutorialBox,
			TutorialBoxClosed
		}
	}
}
