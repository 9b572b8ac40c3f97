/*
 * Shows the splash screen with a looping hand animation. On any click it sets WorldSelectionMenu
 * as the initial menu, loads it and calls RealAwake on the wrapper plugin. The hand transform
 * restarts from its own finish callback for as long as this menu was the destination of the last
 * transition.
 */
using System;
using UnityEngine;

public class SplashMenu : MenuEventCallback
{
	private WrapperPlugin wrapper;
	
	private bool animate;
	
	private ComplexTransform handTransform;
	private GameObject hand;
	private TransformExecutor exec;
	
    public SplashMenu()
    {
    }
	
	public void Awake()
	{
        wrapper = (WrapperPlugin)FindObjectOfType(typeof(WrapperPlugin));
		
		hand = transform.FindChild("Hand").gameObject;
		
		iPhoneSettings.screenOrientation = iPhoneScreenOrientation.Landscape;
    }

    public void OnBecameVisible()
    {
    }
	
	public override void Initialize()
	{
		Debug.Log("Initialize");
		
		handTransform = TransformManager.Instance.ComplexTransforms["HandTransform"];
		
		exec = new TransformExecutor();
	}

    public override void BeforeTransition(bool isDestination)
    {
        // Initialize must have run first, because exec and handTransform are created there.
        animate = isDestination;
		if (animate)
		{
			exec.Run(hand, handTransform, OnTransformFinished);
		}
    }

    public override bool OnEventStart(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        if (evt.Type == MenuEventType.Click)
        {
            MainManager.InitActiveMenu = "WorldSelectionMenu";
            MainManager.LoadInitMenu();
            wrapper.RealAwake();
        }
        return true;
    }

    public override bool OnUncaughtEvent(MenuEvent evt)
    {
        if (evt.Type == MenuEventType.Click)
        {
            return true;
        }
        return false;
    }
	
	//Handling transform finish
	private void OnTransformFinished(TransformExecutor executor, bool canceled)
	{
		// Leaving the menu clears animate, so the loop stops once the running transform finishes.
		if (animate)
		{
			exec.Run(hand, handTransform, OnTransformFinished);
		}
	}
}
