/*
 * Destroys its game object at Awake or at Start, as TriggerScript chooses, when the matching flag
 * is set for Android or iOS and the app runs on that platform. Before destroying the object, it
 * clears every slot of the transition manager's three shared element arrays that holds the
 * object's MenuElement. It also removes that element's name from its menu manager's Elements
 * table, so neither place keeps a reference to the destroyed object.
 */
using System.Collections.Generic;
using UnityEngine;


public class PlatformDependentRemover : MonoBehaviour
{
    public enum StartMethod {
        Awake,
        Start,
        Update
    };

    private FlymeTransitionManager transitionManager;
    public bool RemoveOnAndroid = false;
    public bool RemoveOniOS = false;

    public PlatformDependentRemover.StartMethod TriggerScript = StartMethod.Awake;

    private bool removed = false;

    public void Awake()
    {
        if (TriggerScript == StartMethod.Awake)
        {
            Remove();
        }
    }

    public void Start()
    {
        if (TriggerScript == StartMethod.Start)
        {
            Remove();
        }
    }

    private void Remove()
    {
        Debug.Log("PROBUJE USUNAC " + name);
        // Looked up again on every removal attempt; NullInTransitionShareArray reads this field,
        // so it must be set before DestroyAndClear runs.
        transitionManager = FindObjectOfType(typeof(FlymeTransitionManager)) as FlymeTransitionManager;

        // Each flag removes the object only on its own platform.
        if ((RemoveOnAndroid && Application.platform == RuntimePlatform.Android) ||
            (RemoveOniOS && Application.platform == RuntimePlatform.IPhonePlayer))
        {
            Debug.Log("USUWAM " + name);
            DestroyAndClear(gameObject);
        }
    }

    /// <summary>
    /// Both clean-ups read the object's components, so they run before DestroyImmediate, which
    /// removes the object at once rather than at the end of the frame.
    /// </summary>
    private void DestroyAndClear(GameObject obj)
    {
        NullInTransitionShareArray(obj);
        RemoveFromTouchMenu(obj);
        DestroyImmediate(obj);
    }

    private void RemoveFromTouchMenu(GameObject obj)
    {
        MenuElement element = obj.GetComponent<MenuElement>();
        if (element == null)
        {
            return;
        }

        // The table is keyed by object name; when the manager or its table is missing, the removal
        // is skipped.
        if (element.MenuManager != null && element.MenuManager.Elements != null && element.MenuManager.Elements.ContainsKey(obj.name))
        {
            element.MenuManager.Elements.Remove(obj.name);
        }
    }

    private void NullInTransitionShareArray(GameObject obj)
    {
        MenuElement element = obj.GetComponent<MenuElement>();
        // A scene without a FlymeTransitionManager has no shared arrays to clear.
        if (element == null || transitionManager == null)
        {
            return;
        }

        // Matching slots are set to null rather than removed, so each array keeps its length and
        // its other indices.
        for (int i = 0; i < transitionManager.ElementsToShare.Length; i++)
        {
            if (transitionManager.ElementsToShare[i] == element)
            {
                transitionManager.ElementsToShare[i] = null;
            }
        }

        for (int i = 0; i < transitionManager.ElementsToShareMainMenu.Length; i++)
        {
            if (transitionManager.ElementsToShareMainMenu[i] == element)
            {
                transitionManager.ElementsToShareMainMenu[i] = null;
            }
        }

        for (int i = 0; i < transitionManager.ElementsToShareShopMenu.Length; i++)
        {
            if (transitionManager.ElementsToShareShopMenu[i] == element)
            {
                transitionManager.ElementsToShareShopMenu[i] = null;
            }
        }
    }
}
