/*
 * Drives entities through a running LayerGame and checks their motion, heading, drawing, collision
 * callbacks and disposal. Each test starts its own game, places Box entities in layers 0 and 1,
 * advances it with Tick or Ticks and then reads positions, recorded hits and screen pixels. The
 * expected numbers fit one motion update fewer than the ticks run, with position moved by the
 * velocity before acceleration is added.
 */
using System;
using System.Collections.Generic;
using DalmeDex;
using DalmeDex.Graphics;
using Microsoft.Xna.Framework;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    /// <summary>
    /// Entities in the layers of a running stage: update, motion, drawing, collision and disposal.
    /// </summary>
    [Collection("MonoGame")]
    public class EntityTests : IDisposable
    {
        /// <summary>
        /// Records every entity it is told it met, in order, and can dispose itself on the first;
        /// Model stays null unless set, and such an entity meets nothing.
        /// </summary>
        class Box : Entity2D
        {
            public IntersectModel2D Model;
            public readonly List<Entity2D> Hits = new List<Entity2D>();
            public bool DisposeOnHit;
            public Vector2 Offset;
            public DrawEntity2DOptions Options = new DrawEntity2DOptions(Color.Lime) { Resize = 4f };

            public Box(Layer2D layer, Vector2 position, Vector2 velocity, Vector2 acceleration = default(Vector2))
                : base(layer, position, velocity, acceleration) { }

            public override IntersectModel2D IntersectModel { get { return Model; } }

            public override void OnIntersect(Entity2D other)
            {
                Hits.Add(other);
                if (DisposeOnHit) Dispose();
            }

            public override void Draw(GameTime gameTime)
            {
                // Draws the game's white texture at Offset from the entity, lime and scaled by 4
                // unless Options is replaced.
                Draw2DSprite(((LayerGame)Game).White, Offset, Options);
            }
        }

        static IntersectModel2D Square(float half)
        {
            // A square of side 2·half centred on the entity's position.
            return new IntersectModel2D(null, null, new[] { new BoundingRectangle(-half, -half, half, half) });
        }

        public void Dispose()
        {
            // xUnit makes a new instance for each test and disposes it afterwards, so this call
            // runs once per test.
            MonoGameTests.ForgetDeadContexts();
        }

        [Fact]
        public void EntityInALayerMovesFacesItsHeadingAndIsDrawnUntilDisposed()
        {
            using (var g = LayerGame.Start())
            {
                var box = new Box(g.Layer(0), new Vector2(100, 100), new Vector2(4, 0), new Vector2(0, 1));
                g.Ticks(4);
                // Three updates give x 100+3·4 = 112 and y 0+1+2 = 3, with velocity y grown to 3;
                // the angle follows that heading, atan2(3,4).
                Assert.Equal(new Vector2(112, 103), box.Position);
                Assert.Equal(new Vector2(4, 3), box.VelocityVector);
                Assert.Equal(MathF.Atan2(3, 4), box.AngleRadians, 4);
                // The sprite covers the entity's position but not the pixel 10 to its right.
                Assert.Equal(Color.Lime, MonoGameTests.Pixel(g, 112, 103));
                Assert.Equal(Color.Black, MonoGameTests.Pixel(g, 122, 103));

                box.Dispose();
                // Leaving Entities and the screen takes one tick after Dispose.
                g.Tick();
                Assert.DoesNotContain(box, g.Layer(0).Entities);
                Assert.Equal(Color.Black, MonoGameTests.Pixel(g, 112, 103));
            }
        }

        [Fact]
        public void EntitiesInIntersectingLayersSignalEachOtherWhenTheirBoundsMeet()
        {
            using (var g = LayerGame.Start())
            {
                // The target covers x 195 to 205.
                var target = new Box(g.Layer(0), new Vector2(200, 100), Vector2.Zero) { Model = Square(5) };
                var shot = new Box(g.Layer(1), new Vector2(171, 100), new Vector2(5, 0))
                {
                    Model = new IntersectModel2D(new[] { new BoundingCircle(Vector2.Zero, 5) }, null, null)
                };
                // After 4 ticks the shot is at 171+3·5 = 186 and its circle reaches 191, short of
                // 195; one tick later it reaches 196 and each side records the other once.
                g.Ticks(4);
                Assert.Empty(shot.Hits);
                g.Tick();
                Assert.Equal(new Entity2D[] { target }, shot.Hits);
                Assert.Equal(new Entity2D[] { shot }, target.Hits);
            }
        }

        [Fact]
        public void CollisionNeedsModelsInLayersThatIntersectAndStopsWhenAnEntityIsDisposed()
        {
            using (var g = LayerGame.Start())
            {
                // a and b overlap in layer 0, yet the test expects one hit between them in all, so
                // layer 0 does not meet itself either.
                var a = new Box(g.Layer(0), new Vector2(100, 100), Vector2.Zero) { Model = Square(5) };
                var b = new Box(g.Layer(0), new Vector2(104, 100), Vector2.Zero) { Model = Square(5) };
                var plain = new Box(g.Layer(0), new Vector2(300, 100), Vector2.Zero);
                // a layer does not intersect itself; an entity without a model meets nothing
                var sameLayer = new Box(g.Layer(1), new Vector2(500, 100), Vector2.Zero) { Model = Square(5) };
                var neighbour = new Box(g.Layer(1), new Vector2(504, 100), Vector2.Zero) { Model = Square(5) };
                var onPlain = new Box(g.Layer(1), new Vector2(300, 100), Vector2.Zero) { Model = Square(5) };
                // a model of rays only hits what lies ahead of it
                var laser = new Box(g.Layer(1), new Vector2(0, 300), Vector2.Zero)
                {
                    Model = new IntersectModel2D(null, null, null, new[] { new Ray2D(Vector2.Zero, Vector2.UnitX) })
                };
                var far = new Box(g.Layer(0), new Vector2(400, 300), Vector2.Zero) { Model = Square(5) };
                // behind starts at x=600, past far at 400, so its +X ray has nothing ahead of it.
                var behind = new Box(g.Layer(1), new Vector2(600, 300), Vector2.Zero)
                {
                    Model = new IntersectModel2D(null, null, null, new[] { new Ray2D(Vector2.Zero, Vector2.UnitX) })
                };
                // disposed on its first hit, it signals no more
                var once = new Box(g.Layer(1), new Vector2(102, 100), Vector2.Zero) { Model = Square(1), DisposeOnHit = true };
                // a model of one point meets a circle around it
                var dot = new Box(g.Layer(1), new Vector2(700, 100), Vector2.Zero) { Model = new IntersectModel2D(null, new[] { Vector2.Zero }, null) };
                // The point at x=700 is 2 from the ring's centre, inside radius 3.
                var ring = new Box(g.Layer(0), new Vector2(702, 100), Vector2.Zero)
                {
                    Model = new IntersectModel2D(new[] { new BoundingCircle(Vector2.Zero, 3) }, null, null)
                };
                g.Tick();

                Assert.Empty(sameLayer.Hits);
                Assert.Empty(neighbour.Hits);
                Assert.Empty(onPlain.Hits);
                Assert.Empty(plain.Hits);
                Assert.Equal(new Entity2D[] { far }, laser.Hits);
                Assert.Empty(behind.Hits);
                Assert.Equal(new Entity2D[] { ring }, dot.Hits);
                Assert.Single(once.Hits);
                // once covers x 101 to 103, inside both a and b; it disposes itself on its first
                // hit, so only one of them receives a hit.
                Assert.Equal(1, a.Hits.Count + b.Hits.Count);
                Assert.DoesNotContain(once, g.Layer(1).Entities);
            }
        }

        [Fact]
        public void EntitySpinsByItsOwnSpeedDrawsItsOffsetTurnedAndEndsWithItsLayer()
        {
            using (var g = LayerGame.Start())
            {
                // The velocity heads along 0 degrees, but after 3 ticks the angle is 2·45 = 90,
                // set by the spin and not by the heading.
                var box = new Box(g.Layer(0), new Vector2(200, 200), new Vector2(1, 0))
                {
                    RotationSpeedDegrees = 45, Offset = new Vector2(20, 0),
                    Options = new DrawEntity2DOptions(Color.Red) { RotateOffset = true, Resize = 2f }
                };
                g.Ticks(3);
                Assert.Equal(90, box.AngleDegrees, 3);
                // Offset (20,0) turned by 90 degrees becomes (0,20) from the position (202,200);
                // the unturned spot (222,200) stays black.
                Assert.Equal(Color.Red, MonoGameTests.Pixel(g, 202, 220));
                Assert.Equal(Color.Black, MonoGameTests.Pixel(g, 222, 200));

                var layer = g.Layer(0);
                // Disposing the layer disposes its entities and makes it refuse new ones.
                layer.Dispose();
                Assert.True(box.IsDisposed);
                Assert.Throws<ObjectDisposedException>(() => new Box(layer, Vector2.Zero, Vector2.Zero));
            }
        }
    }
}
