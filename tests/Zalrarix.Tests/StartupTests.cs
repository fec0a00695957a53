/*
 * Checks that calling Startup.Init twice and then loading another scene leaves exactly one of each
 * framework singleton. Each sits on a GameObject named "Zalrarix." followed by its type name. It
 * also checks the frame rate, frame timing and sleep settings that Init applies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Zalrarix.Tests
{
	public class StartupTests
	{
		[Fact]
		public void InitMakesEachSingletonOnceAndKeepsThem()
		{
			Startup.Init();
			Startup.Init();
			// Loading a new scene and running a frame shows that the singletons survive the load.
			SceneManager.LoadScene("Next");
			World.Run(1);

			Assert.Equal(60, Application.targetFrameRate);
			// UnityEngine.Time is written out because Time here names the framework's own type,
			// checked below.
			Assert.Equal(1f / 60f, UnityEngine.Time.fixedDeltaTime);
			// A maximum delta of two fixed steps caps a long frame at 2/60 s.
			Assert.Equal(2f / 60f, UnityEngine.Time.maximumDeltaTime);
			Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
			Assert.Single(Object.FindObjectsOfType<Startup>());
			Assert.Equal("Zalrarix.Viewport", Assert.Single(Object.FindObjectsOfType<Viewport>()).gameObject.name);
			Assert.Equal("Zalrarix.Overlay", Assert.Single(Object.FindObjectsOfType<Overlay>()).gameObject.name);
			Assert.Equal("Zalrarix.Scenes", Assert.Single(Object.FindObjectsOfType<Scenes>()).gameObject.name);
			Assert.Equal("Zalrarix.Popups", Assert.Single(Object.FindObjectsOfType<Popups>()).gameObject.name);
			Assert.Equal("Zalrarix.Time", Assert.Single(Object.FindObjectsOfType<Time>()).gameObject.name);
			Assert.Equal("Zalrarix.Sound", Assert.Single(Object.FindObjectsOfType<Sound>()).gameObject.name);
			Assert.Equal("Zalrarix.Input", Assert.Single(Object.FindObjectsOfType<Input>()).gameObject.name);
			Assert.Equal("Zalrarix.HardwareNavigation", Assert.Single(Object.FindObjectsOfType<HardwareNavigation>()).gameObject.name);
		}
	}
}
