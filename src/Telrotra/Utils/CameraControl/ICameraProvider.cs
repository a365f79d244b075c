using UnityEngine;

namespace Telrotra.Utils.CameraControl
{
	/// <summary>
	/// Hands CameraService the rig it runs on. The service owns the rig from then on and destroys
	/// it when it stops.
	/// </summary>
	public interface ICameraProvider
	{
		void Provide(out Transform cameraRigTransform, out Camera camera);
	}
}
