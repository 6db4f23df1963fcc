// Scene "BrickBreaker": the Brick Breaker fragment. Three edges (their inner faces at x = -2.75, 2.75 and
// y = 4.5), a brick template the BricksHandler lays out in 11 x 15 rows under the top edge, a paddle that
// follows the held mouse at y = -4 and a ball that starts above it, flying up.
using BrickBreaker;
using UnityEngine;

namespace Host.Scenes
{
	public static class BrickBreakerScene
	{
		const int BallLayer = 8;

		public static void Build()
		{
			SceneRegistry.MainCamera();
			Edge("LeftEdge", -2.75f, 0f, new Vector2(-0.5f, 0f), new Vector2(1f, 20f));
			Edge("RightEdge", 2.75f, 0f, new Vector2(0.5f, 0f), new Vector2(1f, 20f));
			Edge("TopEdge", 0f, 4.5f, new Vector2(0f, 0.5f), new Vector2(20f, 1f));

			GameObject brick = Make.Sprite(null, "Brick").gameObject;
			brick.tag = "Brick";
			brick.AddComponent<BoxCollider2D>();
			brick.AddComponent<Brick>();
			brick.SetActive(false);
			GameObject handler = new GameObject("BricksHandler");
			handler.SetActive(false);
			handler.AddComponent<BricksHandler>().BrickPrefab = brick;
			handler.SetActive(true);

			SpriteRenderer paddle = Make.Sprite(null, "Paddle", 0f, -4f);
			paddle.sprite = Make.Art("Paddle", 1f, 0.2f);
			paddle.tag = "Paddle";
			paddle.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.2f);
			paddle.gameObject.AddComponent<Paddle>().Speed = 10f;

			GameObject ball = Make.Sprite(null, "Ball", 0f, -3f).gameObject;
			ball.SetActive(false);
			ball.layer = BallLayer;
			ball.AddComponent<CircleCollider2D>().isTrigger = true;
			ball.AddComponent<Rigidbody2D>().isKinematic = true;
			Ball b = ball.AddComponent<Ball>();
			b.Speed = 5f;
			b.mask = ~(1 << BallLayer);
			ball.SetActive(true);
		}

		static void Edge(string name, float x, float y, Vector2 offset, Vector2 size)
		{
			BoxCollider2D c = Make.Obj<BoxCollider2D>(name, null, x, y);
			c.offset = offset;
			c.size = size;
		}
	}
}
