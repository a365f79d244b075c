/*
 * Test component whose InjectDependencies stores a plain string and an integer tagged with the
 * "TestInteger" injection identifier into public fields a test can read.
 */
using NUnit.Framework;

using UnityEngine;

using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Attributes;

namespace Telrotra.UtilsTests.Injection {
	public class UnitTestBehaviourHelper : MonoBehaviour {
		public string testString;
		public int testInteger;

		public void InjectDependencies(
			string testString,
			[InjectionIdentifier("TestInteger")] int testInteger) {
			this.testString = testString;
			this.testInteger = testInteger;
		}
	}
}
