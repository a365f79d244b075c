/*
 * Turns pointer input for a UI hierarchy on or off by enabling or disabling every GraphicRaycaster
 * on this object and its children, inactive ones included.
 */
using Telrotra.Utils.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.GraphicalInterface
{
  public class InterfaceInputBlocker : MonoBehaviour, IInputToggler
  {
    private GraphicRaycaster[] _raycasters;

    private GraphicRaycaster[] raycasters
    {
      get
      {
        // Collected once on first use and then cached, so raycasters added later are not picked
        // up; destroyed ones are skipped by the null check below.
        if ( _raycasters == null )
        {
          _raycasters = GetComponentsInChildren<GraphicRaycaster>( true );
        }

        return _raycasters;
      }
    }

    private void SetEnabled( bool to )
    {
      foreach ( GraphicRaycaster raycaster in raycasters )
      {
        if ( raycaster != null )
        {
          raycaster.enabled = to;
        }
      }
    }

    public void EnableInput()
    {
      SetEnabled( true );
    }

    public void DisableInput()
    {
      SetEnabled( false );
    }

  }
}
