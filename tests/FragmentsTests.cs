/*
 * Two checks. Brick Breaker is played through HostRun and judged from the positions the log
 * prints. Block Puzzle shapes are drawn in-process from ShapeData under a fixed seed.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BlockPuzzle;
using Xunit;

namespace Tests
{
	// The fragments: Brick Breaker runs in its own scene, Block Puzzle gives its shapes
	public class FragmentsTests
	{
		[Fact]
		public void BrickBreakerBallBouncesOffBricksPaddleAndEdgesAndThePaddleFollowsTheMouse()
		{
			List<string> commands = new List<string> { "scene BrickBreaker", "show" };
			// Thirty samples 0.1 s apart. The two bare show commands also print the Ball, so the
			// log holds 32 ball lines: index 0 comes before the samples and index 31 after them.
			for (int i = 0; i < 30; i++) { commands.Add("wait 0.1"); commands.Add("show Ball"); }
			commands.AddRange(new[] { "show", "drag 0 -4 2 -4", "show Paddle", "drag 1.8 -4 1.9 -4", "key Mouse0 down", "wait 0.5", "show Paddle", "wait 0.02", "show Paddle" });
			string log = HostRun.Run("BlockBlast2", HostRun.NewSave(), commands.ToArray());
			Assert.Contains("[scene] BrickBreaker", log);
			string[] shows = log.Split("> show\n");
			Assert.Equal(165, Regex.Matches(shows[1], @"^Brick\(Clone\) ", RegexOptions.Multiline).Count);
			// The second full listing comes three seconds later and has two bricks fewer than the
			// first.
			Assert.Equal(163, Regex.Matches(shows[2], @"^Brick\(Clone\) ", RegexOptions.Multiline).Count);

			var ball = Regex.Matches(log, @"^Ball \((-?[\d.]+), (-?[\d.]+)\)", RegexOptions.Multiline)
				.Select(m => (x: float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), y: float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture))).ToList();
			Assert.Equal(32, ball.Count);
			int top = Enumerable.Range(0, 15).OrderByDescending(i => ball[i].y).First();
			Assert.True(ball[top].y > 0f && ball[top + 1].y < ball[top].y, "the ball flies up and turns down at the bricks");
			// Each search starts at the previous turn and stops one short of the last sample, so
			// the index + 1 it reads always exists.
			int low = Enumerable.Range(top, 32 - top).OrderBy(i => ball[i].y).First();
			Assert.True(ball[low].y > -4f && ball[low + 1].y > ball[low].y, "the ball turns up at the paddle");
			int right = Enumerable.Range(low, 31 - low).OrderByDescending(i => ball[i].x).First();
			Assert.True(ball[right].x > 2.3f && ball[right + 1].x < ball[right].x, "the ball turns back at the right edge");

			string[] paddle = log.Split("> show Paddle\n");
			// After the drag to x 2, the paddle is expected at x 1.8.
			Assert.StartsWith("Paddle (1.8, -4) sprite=Paddle", paddle[1]);
			// held still near the pointer the paddle settles
			Assert.Equal(paddle[2].Split('\n')[0], paddle[3].Split('\n')[0]);
		}

		[Fact]
		public void BlockPuzzleShapesHaveOneToNineCellsFlippedAndTurned()
		{
			// A fixed seed makes the 400 draws, and so the set of shapes, the same on every run.
			UnityEngine.Random.InitState(1);
			HashSet<string> shapes = new HashSet<string>();
			for (int i = 0; i < 400; i++)
			{
				ShapeData shape = ShapeData.GetShapeData();
				Assert.InRange(shape.indexes.Length, 1, 9);
				Assert.Equal(shape.indexes.Length, shape.indexes.Distinct().Count());
				// The key keeps cell order, so the exact strings checked below also fix the order
				// in which cells are listed.
				shapes.Add(string.Join(" ", shape.indexes.Select(c => c.x + "," + c.y)));
			}
			Assert.Contains("0,0", shapes);
			Assert.Contains(shapes, s => s.Split(' ').Length == 9);
			// the straight four: as written, mirrored, and turned upright both ways
			Assert.Contains("0,0 1,0 2,0 3,0", shapes);
			Assert.Contains("0,0 -1,0 -2,0 -3,0", shapes);
			Assert.Contains("0,0 0,1 0,2 0,3", shapes);
			Assert.Contains("0,0 0,-1 0,-2 0,-3", shapes);
		}
	}
}
