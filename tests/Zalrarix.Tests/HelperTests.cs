/*
 * Checks the framework's helpers by feeding fixed inputs and comparing expected outputs: text
 * formatting, angle and number tests, data files and URLs, shuffling and renderer colours. Mathf
 * here is Zalrarix.Mathf, because the enclosing Zalrarix namespace is searched before the using
 * directives.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Zalrarix.Tests
{
	public class HelperTests
	{
		[Fact]
		public void TextfFormatsAndBreaksText()
		{
			// The thousands separator comes from the current culture; invariant culture gives the
			// comma that "1,000" below needs.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			// Entities become their characters, and both <br> and </br> become a newline that
			// swallows the spaces beside it.
			Assert.Equal("a & b\nc d\ne", Textf.GetCleanXMLString("a &amp; b <br> c&nbsp;d</br>e"));
			Assert.Equal("999", Textf.GetIntFormatted(999));
			Assert.Equal("1,000", Textf.GetIntFormatted(1000));
			Assert.Equal("short", Textf.AddLineBreaks("short", 10));
			Assert.Equal("the quick\nbrown fox", Textf.AddLineBreaks("the quick brown fox", 10));
			// A word longer than the width is not split; it gets a line of its own.
			Assert.Equal("a\nextraordinary\nb", Textf.AddLineBreaks("a extraordinary b", 5));
			Assert.Equal("", Textf.FirstCharToUpper(""));
			Assert.Equal("Abc", Textf.FirstCharToUpper("abc"));
			Assert.Equal("abc...", Textf.Truncate("abcdef", 3, true));
			Assert.Equal("abc", Textf.Truncate("abcdef", 3, false));
			Assert.Equal("ab", Textf.Truncate("ab", 3, true));
			Assert.Matches(@"^\?nocache=\d+$", Textf.GetNoCache());
		}

		[Fact]
		public void MathfMeasuresAnglesNumbersAndShapes()
		{
			// From (1,1) to (1,-3) the direction is (0,-4), straight down, which is -90 degrees.
			// The test expects 270, so angles lie in 0 to 360.
			Assert.Equal(270f, Mathf.AngleVector2(new Vector2(1, 1), new Vector2(1, -3)), 3);
			var offset = Mathf.PolarOffset(new Vector2(1, 1), 2, 90);
			Assert.Equal(1f, offset.x, 3);
			Assert.Equal(3f, offset.y, 3);
			Assert.True(Mathf.IsStringNumber("-.5"));
			Assert.True(Mathf.IsStringNumber("12.5"));
			Assert.False(Mathf.IsStringNumber(""));
			Assert.False(Mathf.IsStringNumber("-"));
			Assert.False(Mathf.IsStringNumber("1.2.3"));
			Assert.False(Mathf.IsStringNumber("12a"));
			Assert.True(Mathf.IsCircleInsideRectangle(new Vector2(5, 5), 1, new Rect(0, 0, 10, 10)));
			// A circle of radius 1 at x=1 touches the rectangle's left edge at x=0, and it must
			// not count as inside.
			Assert.False(Mathf.IsCircleInsideRectangle(new Vector2(1, 5), 1, new Rect(0, 0, 10, 10)));
		}

		[Fact]
		public void FilefWritesReadsAndDeletesData()
		{
			// Temporary folders replace the stub's data paths, so files are written to no shared
			// folder.
			Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
			Application.streamingAssetsPath = Directory.CreateTempSubdirectory().FullName;
			Filef.CreateFileInData("saves/slot1/game.dat", new byte[] { 1, 2, 3 });
			Assert.True(Filef.ExistsInData("saves/slot1/game.dat"));
			var www = new WWW(Filef.GetDataWWW("saves/slot1/game.dat"));
			Assert.True(Filef.IsValidWWW(www));
			Assert.Equal(new byte[] { 1, 2, 3 }, www.bytes);
			Filef.DeleteFileInData("saves/slot1/game.dat");
			Assert.False(Filef.ExistsInData("saves/slot1/game.dat"));
			Assert.False(Filef.IsValidWWW(new WWW(Filef.GetDataWWW("saves/slot1/game.dat"))));
			Assert.False(Filef.IsValidWWW(null));

			File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "level.txt"), "1");
			Assert.True(Filef.ExistsInStreamingAssets("level.txt"));
			Assert.False(Filef.ExistsInStreamingAssets("missing.txt"));

			Assert.False(Filef.IsValidURL(""));
			Assert.False(Filef.IsValidURL("null"));
			Assert.True(Filef.IsValidURL("https://example.com/data.json"));
		}

		[Fact]
		public void ArrayfShuffleKeepsTheItems()
		{
			var items = Enumerable.Range(1, 20).ToArray();
			Arrayf.Shuffle(items);
			Assert.Equal(Enumerable.Range(1, 20), items.OrderBy(i => i));

			// A uniform shuffle leaves a pair in place half the time.
			var kept = Enumerable.Range(0, 100).Count(_ => { var pair = new[] { 1, 2 }; Arrayf.Shuffle(pair); return pair[0] == 1; });
			// Over 100 runs the mean is 50 and the standard deviation is 5, so the range allows
			// six deviations either side before the test fails by chance.
			Assert.InRange(kept, 20, 80);
		}

		[Fact]
		public void RendererfSetsColourAndAlphaOnEitherProperty()
		{
			var plain = new GameObject("Plain").AddComponent<Renderer>();
			Rendererf.SetMaterialColor(plain, new Color(1, 0, 0, 1));
			Rendererf.SetMaterialAlpha(plain, 0.5f);
			Assert.Equal(new Color(1, 0, 0, 0.5f), Rendererf.GetMaterialColor(plain));

			var text = new GameObject("Text").AddComponent<Renderer>();
			text.material = new Material();
			text.material.SetColor("_FaceColor", new Color(0, 0, 1, 1));
			// With only _FaceColor on the material, the alpha goes there, the blue is kept, and no
			// _Color property is added.
			Rendererf.SetMaterialAlpha(text, 0.25f);
			Assert.Equal(new Color(0, 0, 1, 0.25f), Rendererf.GetMaterialColor(text));
			Assert.False(text.material.HasProperty("_Color"));

			var none = new GameObject("None").AddComponent<Renderer>();
			none.material = new Material();
			// A material with neither property ignores the alpha and reads back as opaque white.
			Rendererf.SetMaterialAlpha(none, 0.5f);
			Assert.Equal(new Color(1, 1, 1, 1), Rendererf.GetMaterialColor(none));
		}
	}
}
