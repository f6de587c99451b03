/*
 * Drives the editor end to end: each test types a level, builds the page through the Test button
 * and plays it in headless Chromium with DOM key codes (37 to 40 arrows, 32 space, 78 N, 82 R). It
 * then checks the drawn grid or the status line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace SKL.Tests
{
	public class PageTests
	{
		// Types the level into the editor, clicks Test, runs the Test window's page in headless Chromium,
		// presses the keys once it is ready and returns the display (rows joined by \n) and the status line.
		static string[] Play(string level, params int[] keys)
		{
			var editor = new Form1();
			editor.Show();
			// Newlines become CRLF so the text box splits the level into the same rows.
			editor.Controls.OfType<TextBox>().Single().Text = level.Replace("\n", "\r\n");
			editor.Controls.OfType<Button>().Single().PerformClick();
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			// The key script is appended last, so its ready handler is queued after the page's
			// earlier ones; jQuery runs them in that order, so the level is loaded before the
			// first key.
			File.WriteAllText(Path.Combine(dir, "page.html"), Test.getSource() + "<script>$(function(){ $.each([" + string.Join(",", keys)
				+ "], function (i, k) { $(document).trigger($.Event('keydown', {keyCode: k})); }); });</script>", Encoding.UTF8);
			// A fresh temporary profile directory keeps runs apart; --dump-dom prints the DOM once
			// the page has loaded.
			var chromium = Process.Start(new ProcessStartInfo("chromium", "--headless --no-sandbox --disable-gpu --no-first-run --disable-background-networking --disable-component-update --disable-sync --user-data-dir="
				+ dir + " --dump-dom file://" + dir + "/page.html") { UseShellExecute = false, RedirectStandardOutput = true });
			string dom = chromium.StandardOutput.ReadToEnd();
			chromium.WaitForExit();
			Directory.Delete(dir, true);
			// Empty cells are drawn as &nbsp;, so U+00A0 is swapped for a space to let results
			// compare with the typed level.
			return new[] { "div_Display\"[^>]*>(.*?)</div>", "status\">(.*?)</div>" }.Select(pattern =>
				WebUtility.HtmlDecode(Regex.Match(dom, pattern).Groups[1].Value.Replace("<br>", "\n")).Replace('\u00A0', ' ').TrimEnd('\n')).ToArray();
		}

		[Fact]
		public void LevelShowsAsTypedAndNCompletesIt()
		{
			string level = "█@#.Øo\n O+k♦_\n→*?◊ ■\n░▒▓ ø \n↑↓←  ~\n      ";
			string[] page = Play(level, 78);
			Assert.Equal(level, page[0]);
			Assert.Equal("Level complete", page[1]);
		}

		[Fact]
		public void WallStopsThePlayerAndACrateStopsAtAWall()
		{
			// Two pushes bring the crate against the wall, the next two rights are blocked, and
			// down hits the wall at column 2.
			Assert.Equal("  @#█\n  █  \n     \n     \n     \n     ", Play("@#  █\n  █  \n     \n     \n     \n     ", 39, 39, 39, 39, 40)[0]);
		}

		[Fact]
		public void LastCrateOnItsDestinationWinsAndRRestarts()
		{
			string level = "@#.  \n     \n     \n     \n     \n     ";
			string[] page = Play(level, 39);
			Assert.Equal(new[] { level, "Level complete" }, page);
			Assert.Equal(level, Play(level, 40, 39, 82)[0]);
		}

		[Fact]
		public void TeleporterTakesThePlayerToItsExit()
		{
			Assert.Equal(" O @ \n     \n     \n     \n     \n     ", Play("@O o \n     \n     \n     \n     \n     ", 39)[0]);
		}

		[Fact]
		public void KeyOpensADoorThatStaysShutWithoutOneAndGemsCount()
		{
			string[] page = Play("k@+♦ \n     \n     \n     \n     \n     ", 39, 37, 39, 39, 39);
			Assert.Equal(new[] { "   @ \n     \n     \n     \n     \n     ", "Gems: 1 Keys: 0" }, page);
		}

		[Fact]
		public void SwitchActivatesADeactivatedDestination()
		{
			Assert.Equal("Level complete", Play("_@#Ø \n     \n     \n     \n     \n     ", 37, 39, 39)[1]);
		}

		[Fact]
		public void ConveyorCarriesACrate()
		{
			Assert.Equal(" @↓  \n  #  \n     \n     \n     \n     ", Play("@#↓  \n     \n     \n     \n     \n     ", 39)[0]);
		}

		[Fact]
		public void ExplosiveBlowsUpTheWallsNextToThePlayerOnlyWhenHeld()
		{
			// The first space does nothing with no explosive held; after one is picked up at
			// column 1, the second removes the walls left, above and below, while the empty right
			// side stays.
			string[] page = Play(" ███\n█*@█\n ███\n    \n    \n    ", 32, 37, 32);
			Assert.Equal(new[] { "  ██\n @ █\n  ██\n    \n    \n    ", "Gems: 0 Explosives: 0" }, page);
		}
	}
}
