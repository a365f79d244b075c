/*
 * Base for Apple TV style focus handling on a sibling Selectable of type T. Awake caches the
 * Selectable and the input mapping service, and in play mode only the select enforcer service.
 * Start records the anchored position of the RectTransform. Select tells the optional focus
 * element it gained focus and, when animate is set, starts the derived Animate coroutine. DeSelect
 * reports lost focus, resets the scale to one, stops that coroutine and can put the rect back at
 * its recorded position.
 */
using System.Collections;
using Telrotra.Utils.InputHandling;
using Telrotra.Utils.Services;
using Telrotra.Utils.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.Components
{
  [DisallowMultipleComponent]
  public abstract class TvOSComponent<T> : MonoBehaviour where T : Selectable
  {
    public float selectScale = 1.3f;

    public AppleTvElementFocus elementFocus;

    private T component;

    private bool mimicTvOS, animate;

    protected InputMappingService InputMappingService;
    protected bool startPositionPicked;
    protected RectTransform trans;
    protected Vector2 startPosition;

    protected AppleTvUISelectEnforcerService buttonEnforcer;

    public T Component => component;

    public AppleTvUISelectEnforcerService ButtonEnforcer
    {
      get => buttonEnforcer;
      set => buttonEnforcer = value;
    }

    protected virtual void Awake()
    {
      component = GetComponent<T>();
      InputMappingService = GlobalServiceLocator.Instance.Get<InputMappingService>();

      // In edit mode the enforcer stays null unless it is assigned through ButtonEnforcer.
      if ( Application.isPlaying )
      {
        buttonEnforcer = GlobalServiceLocator.Instance.Get<AppleTvUISelectEnforcerService>();
      }
    }

    protected virtual void Start()
    {
      trans = GetComponent<RectTransform>();
      startPosition = trans.anchoredPosition;
    }

    /// <summary>
    /// Called to animate the element
    /// </summary>
    public virtual void Select()
    {
      if ( elementFocus )
      {
        elementFocus.GainedFocus();
      }

      if ( animate )
      {
        // Started by name so that StopCoroutine with the same string in DeSelect can stop it;
        // Unity stops string-started coroutines only by that string.
        StartCoroutine( "Animate" );
      }
    }

    /// <summary>
    /// Called to restore the default animation
    /// </summary>
    public virtual void DeSelect()
    {
      if ( elementFocus )
      {
        elementFocus.LostFocus();
      }

      transform.localScale = Vector3.one;

      StopCoroutine( "Animate" );

      if ( startPositionPicked )
      {
        // Only runs when a derived class has set startPositionPicked; it puts the rect back where
        // Start found it.
        trans.anchoredPosition = startPosition;
      }
    }

    protected abstract IEnumerator Animate();
  }
}
