/*
 * Shows the formatted version string in the assigned Text field each time the object is enabled,
 * using the VersionService looked up once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Version
{
	public class VersionDisplay : MonoBehaviour
	{
		[SerializeField]
		private Text textField;


		private VersionService versionService;


		protected void Awake()
		{
			this.versionService = GlobalServiceLocator.Instance.Get<VersionService>();
		}

		protected void OnEnable()
		{
			if (this.textField != null)
			{
				this.textField.text = this.versionService.FormattedVersion;
			}
		}

	}
}
