/*
 * Base mediator for trial counters. Each subclass supplies its counter view and panel type. When
 * the view asks to open or close, the base dispatches UIPanelOpenedSignal or UIPanelClosedSignal
 * with that type, then calls the OnOpen or OnClose hook. It also shows or hides the counter to
 * follow the top-UI flag of main UI visibility changes.
 */
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Utils.GUI;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.Trial
{
public abstract class BaseTrialCounterMediator : Mediator
{
	protected abstract BaseTrialCounterView MediatedCounterView { get; }
	protected abstract UIPanelType CounterType { get; }
	
	[Inject]
	public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
	
	[Inject]
	public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
	
	[Inject]
	public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
	
	/// <summary>
	/// MediatedCounterView is read at registration, so a subclass's view must already be available
	/// when OnRegister runs.
	/// </summary>
	public override void OnRegister()
	{
		base.OnRegister();
		
		SetMainUIVisibilitySignal.AddListener(OnSetMainUIVisibility);
		MediatedCounterView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
		MediatedCounterView.OnCloseRequestedSignal.AddListener(OnCloseRequested);
	}
	
	public override void OnRemove()
	{
		SetMainUIVisibilitySignal.RemoveListener(OnSetMainUIVisibility);
		MediatedCounterView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
		MediatedCounterView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);
		base.OnRemove();
	}
	
	private void OnOpenRequested()
	{
		UIPanelOpenedSignal.Dispatch(CounterType);
		OnOpen();
	}

	private void OnCloseRequested()
	{
		UIPanelClosedSignal.Dispatch(CounterType);
		OnClose();
	}
	
	private void OnSetMainUIVisibility(SetMainUIVisibilitySignalContext signalContext)
	{
		// A null ShowTopUI means the change leaves the top UI alone, so the counter keeps its
		// current visibility.
		if (!signalContext.ShowTopUI.HasValue)
		{
			return;
		}

		MediatedCounterView.ShowHideCounter(signalContext.ShowTopUI.Value);
	}

	/// <summary>
	/// Empty hooks that run after the open or close signal has gone out; subclasses override only
	/// the ones they need.
	/// </summary>
	protected virtual void OnOpen()
	{
	}
	
	protected virtual void OnClose()
	{
	}
}
}
