/*
 * Container that shows exactly one of three player sub-panels (summary, create, edit) at a time.
 * GUI player commands refresh the requested sub-panel and then switch to it. A main-menu state
 * change falls back to the summary unless it is already shown. Enable forwards to every sub-panel.
 */
using System.Collections.Generic;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Players;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	public class PlayersPanel : ABSDestroyableMonoBehaviour, IPanel
	{
		[SerializeField] PlayersSummaryPanel _summaryPanel;
		[SerializeField] CreatePlayerPanel _createPlayerPanel;
		[SerializeField] EditPlayerPanel _editPlayerPanel;

		IPanel _openedSubpanel;
		List<IPanel> _subpanels = new List<IPanel>();

		void Awake()
		{
			// The list is rebuilt here because the serialized references are still null when field
			// initializers run.
			_subpanels = new List<IPanel> { _summaryPanel, _createPlayerPanel, _editPlayerPanel };
		}

		void Start()
		{
			OpenSubpanel(_summaryPanel);
			GUISystem.PlayersGUICommand += PlayersGUICommandHandler;
			GUISystem.MainMenuEvent += MainMenuEventHandler;
		}

		public void Enable(bool doEnable)
		{
			foreach (IPanel subpanel in _subpanels) subpanel.Enable(doEnable);
		}

		public override void Destroy()
		{
			if (destroyed) return;

			GUISystem.PlayersGUICommand -= PlayersGUICommandHandler;
			GUISystem.MainMenuEvent -= MainMenuEventHandler;
			base.Destroy();
		}

		void OpenSubpanel(IPanel panel)
		{
			// Reopening the current panel does nothing, so no activation toggling happens.
			if (_openedSubpanel == panel) return;

			_openedSubpanel = panel;
			panel.gameObject.SetActive(true);
			foreach (IPanel subpanel in _subpanels) {
				if (subpanel != panel) subpanel.gameObject.SetActive(false);
			}
		}

		void PlayersGUICommandHandler(PlayersGUICommandArgs e)
		{
			switch (e.type) {
			case PlayersGUICommandArgs.EType.OpenCreatePlayerPanel:
				_createPlayerPanel.Refresh();
				OpenSubpanel(_createPlayerPanel);
				break;
			case PlayersGUICommandArgs.EType.OpenEditPlayerPanel:
				_editPlayerPanel.Refresh(e.player);
				OpenSubpanel(_editPlayerPanel);
				break;
			case PlayersGUICommandArgs.EType.OpenPlayersSummaryPanel:
				_summaryPanel.Refresh();
				OpenSubpanel(_summaryPanel);
				break;
			}
		}

		void MainMenuEventHandler(MainMenuEventArgs e)
		{
			if (e.type != MainMenuEventArgs.EType.StateChanged) return;

			// The cast yields null for the create or edit panel, and also before any panel is
			// open.
			if ((_openedSubpanel as PlayersSummaryPanel) == null) OpenSubpanel(_summaryPanel);
		}
	}
}
