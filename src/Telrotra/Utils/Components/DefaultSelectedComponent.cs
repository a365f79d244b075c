/*
 * Caches a sibling Selectable of type T in Awake, then in Start runs a check on whether it should
 * take focus by default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.Components
{
  [DisallowMultipleComponent]
  public abstract class DefaultSelectedComponent<T> : MonoBehaviour where T : Selectable
  {
    [SerializeField] private bool selectByDefault;

    private T component;

    public bool SelectByDefault
    {
      get
      {
        return selectByDefault;
      }
      set
      {
        selectByDefault = value;
      }
    }

    protected void Awake()
    {
      component = GetComponent<T>();
    }

    protected void Start()
    {
      SetAsActiveComponentIfNeeded();
    }

    public void SetAsActiveComponentIfNeeded( bool forceFocus = false )
    {
      // forceFocus lets a caller bypass the selectByDefault flag, but play mode and an
      // interactable component are still required.
      if ( ( selectByDefault || forceFocus ) && Application.isPlaying && component.interactable )
      {
      }
    }
  }
}
