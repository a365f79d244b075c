/*
 * Base for components that play a UI sound when a sibling Selectable of type T is clicked or
 * toggled. Awake resolves the audio service from the global locator and caches the Selectable.
 * Derived classes can route their click handlers to OnClickEvent and their toggle handlers to
 * OnValueChanged. Both post the configured audio type, and this component as context, unless
 * sendAudioEvent is switched off.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Audio;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.Components
{
  [DisallowMultipleComponent]
  public abstract class AudioComponent<T> : MonoBehaviour where T : Selectable
  {
    [SerializeField] protected bool sendAudioEvent = true;
    [SerializeField, ConstantTag( typeof( string ), typeof( UIAudioType ) )] private string audioType = "BUTTON_GENERIC";

    private T component;

    private AudioService audioService;

    public T Component => component;

    public bool SendAudioEvent
    {
      get => sendAudioEvent;
      set => sendAudioEvent = value;
    }
    public string AudioType
    {
      get => audioType;
      set => audioType = value;
    }

    protected virtual void Awake()
    {
      audioService = GlobalServiceLocator.Instance.Get<AudioService>();
      component = GetComponent<T>();
    }

    protected void OnClickEvent()
    {
      InvokeUIAudioEvent();
    }

    protected virtual void OnValueChanged( bool isOn )
    {
      InvokeUIAudioEvent();
    }

    private void InvokeUIAudioEvent()
    {
      if ( sendAudioEvent )
      {
        // Uses the service resolved in Awake, so this must not run before Awake has run.
        audioService.PostEvent( audioType, this );
      }
    }
  }
}
