/*
 * Tests particle emitters against a small ZenroRoGame that has run one frame and has its time step
 * switched off, so that each Tick is one update. LayerGame's stage builds two Layer2D objects, the
 * second constructed over the first, and it also provides a plain white texture. Each test creates
 * emitters on a layer or on the stage, spawns or starts bursts, and then ticks the game. It then
 * checks particle motion, scale, tint, angle, age and disposal, and samples drawn pixels. The
 * MonoGame collection runs these tests one at a time, and each test disposes its game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalmeDex;
using DalmeDex.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UseFullness;
using UseFullness.Ini;
using Xunit;

namespace Villainmad.Tests.DalmeDex
{
    /// <summary>
    /// A running game whose stage has two 2D layers, the second intersecting the first, and a white 4x4 texture.
    /// </summary>
    sealed class LayerGame : ZenroRoGame
    {
        /// <summary>
        /// The texture the emitters here draw with; being pure white, a particle's tint reaches the
        /// screen unchanged.
        /// </summary>
        public readonly TextureImage White;

        LayerGame()
        {
            IsFixedTimeStep = false;
            RunOneFrame();
            var tex = new Texture2D(GraphicsDevice, 4, 4);
            // 16 colours, one for each pixel of the 4x4 texture.
            tex.SetData(Enumerable.Repeat(Color.White, 16).ToArray());
            White = new TextureImage(Drawing, tex);
        }

        public static LayerGame Start()
        {
            MonoGameTests.RestartAudio();
            return new LayerGame();
        }

        /// <summary>
        /// Index 0 is the first layer and index 1 is the layer built over it.
        /// </summary>
        public Layer2D Layer(int index) { return CurrentStage.Layers[index]; }

        public void Ticks(int count)
        {
            for (int i = 0; i < count; i++) Tick();
        }

        protected override string GameName { get { return "LayerTests"; } }
        protected override IDictionary<Buttons, INISavable<Keys>> DefaultButtons { get { return new Dictionary<Buttons, INISavable<Keys>>(); } }
        /// <summary>
        /// The state and the stage both list no textures, so the stage loads nothing.
        /// </summary>
        protected override GameState InitialGameState(out Stage stage)
        {
            var state = new LayerState(this);
            stage = new LayerStage(state);
            return state;
        }

        class LayerState : GameState
        {
            public LayerState(ZenroRoGame game) : base(game) { }
            public override TextureLoader[] Texture2DList { get { return new TextureLoader[0]; } }
            public override void BeginRun() { }
        }

        class LayerStage : Stage
        {
            public LayerStage(GameState state) : base(state) { }
            public override TextureLoader[] Texture2DList { get { return new TextureLoader[0]; } }
            protected override Layer2D[] Initialize2DLayers()
            {
                var first = new Layer2D(this);
                // The second layer gets the first in its array. A test disposes Layer(1) and keeps
                // using Layer(0).
                return new[] { first, new Layer2D(this, new[] { first }) };
            }
        }
    }

    /// <summary>
    /// Particle emitters 2D (run by their layer) and 3D, and the Villainmad stage's emitter.
    /// </summary>
    [Collection("MonoGame")]
    public class ParticleTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes the test object after each test, after the test's own game has been
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            MonoGameTests.ForgetDeadContexts();
        }

        static void AssertHeading(float degrees, Particle2D particle)
        {
            var v = particle.VelocityVector;
            // The expected vector uses the particle's own speed, so only the direction is
            // compared.
            Assert.True(Vector2.Distance(AngleVector2.GetXYDegrees(degrees, v.Length()), v) < 1e-3f, $"{degrees}: {v}");
        }

        [Fact]
        public void EmitterInALayerBurstsAtItsRateAndItsParticlesRunFromStartToEndValuesThenDie()
        {
            using (var g = LayerGame.Start())
            {
                var emitter = new ParticleEmitter2D(g.Layer(0), new Vector2(100, 200), g.White)
                {
                    BurstRate = 2, BurstSize = 2, ParticleLifespan = 4, DirectionRangeRadians = 0,
                    ParticleVelocityStart = 4, ParticleVelocityEnd = 2f, ParticleScaleStart = 1f, ParticleScaleEnd = 3f,
                    ParticleTintStart = Color.Red, ParticleTintEnd = Color.Blue, ParticleRotationSpeedRadians = 0.25f
                };
                // StartBursts spawns the first burst of 2 at once.
                emitter.StartBursts(3);
                var first = emitter.ParticleCollection.ToArray();
                Assert.Equal(2, first.Length);
                // the next burst is due 2 steps on and comes on the step after that
                g.Ticks(3);
                Assert.Equal(2, emitter.ParticleCollection.Count);
                g.Tick();
                Assert.Equal(4, emitter.ParticleCollection.Count);

                // the first burst's fifth update is at its lifespan: its end values, drawn tinted and scaled
                g.Tick();
                var p = first[0];
                // The particle is 13 pixels on from x 100, covered while its speed fell from 4 to
                // 2. Its angle of 1 is four turns of 0.25.
                Assert.Equal(new Vector2(113, 200), p.Position);
                Assert.Equal(new Vector2(2, 0), p.VelocityVector);
                Assert.Equal(new Vector2(3), p.Scale);
                Assert.Equal(Color.Blue, p.Tint);
                Assert.Equal(1f, p.AngleRadians, 4);
                // The 4x4 texture at scale 3 is 12 pixels wide. It covers a point 3 pixels right
                // of the particle but not one 10 pixels right, which stays black.
                Assert.Equal(Color.Blue, MonoGameTests.Pixel(g, 116, 200));
                Assert.Equal(Color.Black, MonoGameTests.Pixel(g, 123, 200));
                Assert.False(emitter.BurstRunning);

                // One update past the lifespan the first burst is disposed. The second burst, born
                // on the fourth step, goes three steps later.
                g.Tick();
                Assert.True(first.All(x => x.IsDisposed));
                Assert.Equal(2, emitter.ParticleCollection.Count);
                g.Ticks(3);
                Assert.Empty(emitter.ParticleCollection);
            }
        }

        [Fact]
        public void BurstTypesSpreadTheirParticlesOverTheDirectionRange()
        {
            using (var g = LayerGame.Start())
            {
                var emitter = new ParticleEmitter2D(g.Layer(0), Vector2.Zero, g.White) { ParticleRotationSpeedRadians = null };
                // A burst of zero particles returns null, not an empty array.
                Assert.Null(emitter.SpawnBurst(BurstType.Even, 0));

                // over the full circle the end is not repeated; the offset turns the whole burst
                emitter.BurstAngleOffsetDegrees = 10;
                var even = emitter.SpawnBurst(BurstType.Even, 4);
                // Over the full circle a burst of 4 is 90 degrees apart: 10, 100, 190 and 280.
                for (int i = 0; i < 4; i++) AssertHeading(10 + 90 * i, even[i]);
                // without a spin of their own, particles turn to face their heading
                g.Ticks(2);
                // Two updates give the second particle time to face its 100-degree heading.
                Assert.Equal(MathHelper.ToRadians(100), even[1].AngleRadians, 4);

                // over part of the circle both ends are used
                emitter.BurstAngleOffsetDegrees = 0;
                emitter.DirectionRangeDegrees = new RangeFloat(0, 90);
                var part = emitter.SpawnBurst(BurstType.Even, 3);
                // Over 0 to 90, three particles split the range into two gaps: 0, 45 and 90.
                for (int i = 0; i < 3; i++) AssertHeading(45 * i, part[i]);

                // jagged: one particle at random within each equal share of the range
                var jagged = emitter.SpawnBurst(BurstType.JaggedEven, 3);
                for (int i = 0; i < 3; i++)
                    Assert.InRange(MathHelper.ToDegrees(AngleVector2.GetAngleRadians(jagged[i].VelocityVector)), 30 * i - 0.01f, 30 * i + 30.01f);
            }
        }

        [Fact]
        public void ParticlesTakeTheirFramesSizeAndSpawnWithinTheirDistance()
        {
            using (var g = LayerGame.Start())
            {
                var frame = new Rectangle(0, 0, 2, 2);
                var emitter = new ParticleEmitter2D(g.Layer(0), new Vector2(50, 50), g.White)
                {
                    DirectionRangeDegrees = 90, ParticleMaxSpawnDistance = 5, ParticleScaleStart = new Size(8, 4)
                };
                emitter.SourceFrames.Add(new SpriteFrame(frame));
                foreach (var p in emitter.SpawnBurst(BurstType.Random, 10))
                {
                    Assert.Equal(frame, p.Frame.SourceRectangle);
                    // The start size is in pixels, so scale is that size over the 2x2 frame: 8/2
                    // and 4/2.
                    Assert.Equal(new Vector2(4, 2), p.Scale);
                    Assert.Equal(50, p.Position.X, 3);
                    Assert.InRange(p.Position.Y, 50, 55);
                }
            }
        }

        [Fact]
        public void EmitterNeedsALiveLayerAndTextureAndEndsWithItsParticlesOrItsLayer()
        {
            using (var g = LayerGame.Start())
            {
                // A null layer throws ArgumentNullException, and a texture name that isn't loaded
                // throws KeyNotFoundException.
                Assert.Throws<ArgumentNullException>(() => new ParticleEmitter2D(null, Vector2.Zero, g.White));
                Assert.Throws<KeyNotFoundException>(() => new ParticleEmitter2D(g.Layer(0), Vector2.Zero, "no such texture"));
                var emitter = new ParticleEmitter2D(g.Layer(0), Vector2.Zero, g.White);
                var particles = emitter.SpawnBurst(BurstType.Random, 3);
                // Disposing the emitter disposes its particles at once. The layer drops the
                // emitter only on its next update.
                emitter.Dispose();
                Assert.True(particles.All(p => p.IsDisposed));
                Assert.Empty(emitter.ParticleCollection);
                g.Tick();
                Assert.DoesNotContain(emitter, g.Layer(0).ParticleEmitters);

                var layer = g.Layer(1);
                var other = new ParticleEmitter2D(layer, Vector2.Zero, g.White);
                // Disposing a layer disposes its emitters, and a disposed layer can take no new
                // ones.
                layer.Dispose();
                Assert.True(other.IsDisposed);
                Assert.Throws<ObjectDisposedException>(() => new ParticleEmitter2D(layer, Vector2.Zero, g.White));
                // Disposing White comes last because every later emitter in this game would need
                // it.
                g.White.Dispose();
                Assert.Throws<ObjectDisposedException>(() => new ParticleEmitter2D(g.Layer(0), Vector2.Zero, g.White));
            }
        }

        [Fact]
        public void Emitter3DBurstsFromItsOriginWithParticlesThatAgeWithTheStage()
        {
            using (var g = LayerGame.Start())
            {
                var emitter = new ParticleEmitter3D(g.CurrentStage, new Vector3(1, 2, 3), g.White)
                {
                    BurstSize = 3, ParticleVelocityStart = 2, ParticleLifespan = 10, ParticleRotationSpeedRadians = 0.5f,
                    ParticleDirectionYawDegrees = 0, ParticleDirectionPitchDegrees = new RangeFloat(0, 90)
                };
                // Bursts start at once: BurstSize 3 gives 3 particles before any tick.
                emitter.StartBursts(100);
                Assert.Equal(3, emitter.ParticleCollection.Count);
                foreach (var p in emitter.ParticleCollection)
                {
                    Assert.Equal(emitter.Origin, p.Position);
                    // yawed along X, pitched from Z down to X
                    Assert.Equal(2, p.VelocityVector.Length(), 4);
                    // Yaw 0 with pitch 0 to 90 keeps the velocity in the X-Z plane with X and Z
                    // non-negative. The 1e-4 margins allow for float error.
                    Assert.True(p.VelocityVector.X > -1e-4f && p.VelocityVector.Z > -1e-4f && Math.Abs(p.VelocityVector.Y) < 1e-4f, p.VelocityVector.ToString());
                    Assert.Equal(0.5f, p.RotationSpeedRadians);
                    Assert.Equal(0, p.Age);
                    Assert.Same(g, p.Game);
                }
                g.Ticks(2);
                var first = emitter.ParticleCollection.First();
                // Age counts updates from 0 at spawn, so two ticks give 2.
                Assert.Equal(2, first.Age);
                // the stage updates its emitter: a particle moves by its velocity on each update after its first, and goes after its lifespan
                Assert.Equal(emitter.Origin + first.VelocityVector, first.Position);
                var clone = first.Clone();
                Assert.Same(emitter, clone.Emitter);
                Assert.Equal(first.VelocityVector, clone.VelocityVector);
                // A clone keeps its emitter and velocity but starts again at age 0.
                Assert.Equal(0, clone.Age);
                // A particle built by hand, with no emitter, starts at age -1.
                Assert.Equal(-1, new Particle3D(10, Vector3.One, Vector3.Zero, Color.White, null, null, SpriteEffects.None, Vector2.One, Vector2.Zero, 0, 0).Age);
                Assert.Equal(-1, new Particle2D(10, Vector2.One, Vector2.Zero, Color.White, new SpriteFrame(null), Vector2.One, Vector2.Zero, 0, 0).Age);
                // Ten more ticks take the particle to age 12, beyond its lifespan of 10.
                g.Ticks(10);
                Assert.True(first.IsDisposed);
                Assert.DoesNotContain(first, emitter.ParticleCollection);
            }
        }

        [Fact]
        public void VillainmadStageBurstsAquaToBlueParticlesFromItsEmitter()
        {
            MonoGameTests.RestartAudio();
            using (var g = new VGame())
            {
                g.IsFixedTimeStep = false;
                g.RunOneFrame();
                // The stage may appear only after some updates, so the loop ticks up to 300 times
                // until it exists.
                for (int i = 0; i < 300 && g.CurrentStage == null; i++) g.Tick();
                var emitter = g.CurrentStage.Layers[0].ParticleEmitters.Single();
                // Particles present before tracking starts are marked seen, so they are never
                // counted as newly born.
                var seen = new HashSet<Particle2D>(emitter.ParticleCollection);
                Particle2D tracked = null;
                int lastBurst = -1;
                for (int step = 0; tracked == null || !tracked.IsDisposed; step++)
                {
                    Assert.True(step < 100);
                    // The scale before this tick, compared below to show the particle shrinks
                    // every update.
                    float scale = tracked == null ? 0 : tracked.Scale.X;
                    g.Tick();
                    // HashSet.Add returns true only for a particle not seen before, so this keeps
                    // just this step's births.
                    var born = emitter.ParticleCollection.Where(seen.Add).ToList();
                    if (born.Count > 0)
                    {
                        // bursts of 4 to 10; the next is due 3 to 6 steps on and comes on the step after that
                        Assert.InRange(born.Count, 4, 10);
                        // A gap of 4 to 7 steps comes from a delay of 3 to 6 plus the step on
                        // which the burst comes.
                        if (lastBurst >= 0) Assert.InRange(step - lastBurst, 4, 7);
                        lastBurst = step;
                        foreach (var p in born)
                        {
                            // Every particle is born at the emitter's origin.
                            Assert.Equal(new Vector2(472, 216), p.Position);
                            Assert.Equal(Color.Aqua, p.Tint);
                            Assert.InRange(p.VelocityVector.Length(), 8 - 1e-3f, 12 + 1e-3f);
                            Assert.InRange(p.Lifespan, 50, 75);
                            Assert.Equal(p.Scale.X, p.Scale.Y);
                            Assert.InRange(p.Scale.X, 0.25f, 0.5f);
                        }
                        if (tracked == null) tracked = born[0];
                    }
                    if (tracked != null && !tracked.IsDisposed && tracked.Age > 1)
                    {
                        // one update a step: the tint runs from aqua to blue, the particle slows down and shrinks
                        float progress = (tracked.Age - 1f) / tracked.Lifespan;
                        Assert.Equal(Color.Lerp(Color.Aqua, Color.Blue, progress), tracked.Tint);
                        Assert.True(tracked.Scale.X < scale);
                        // Until progress reaches 1, only the blend and the shrinking are checked.
                        if (progress < 1) continue;
                        Assert.Equal(Color.Blue, tracked.Tint);
                        // At the end, speed and scale are half their start ranges: 8-12 become
                        // 4-6, and 0.25-0.5 become 0.125-0.25.
                        Assert.InRange(tracked.VelocityVector.Length(), 4 - 1e-3f, 6 + 1e-3f);
                        Assert.InRange(tracked.Scale.X, 0.125f - 1e-4f, 0.25f + 1e-4f);
                    }
                }
                Assert.DoesNotContain(tracked, emitter.ParticleCollection);

                // drawn additively inside the stage's viewport, away from the state's glows
                var far = emitter.ParticleCollection.First(p => Vector2.Distance(p.Position, emitter.Origin) > 150 && p.Position.X < 980 && p.Position.Y < 620
                    && p.Position.X > 20 && p.Position.Y > 20 && Vector2.Distance(p.Position, new Vector2(472, 472)) > 60);
                // Additive drawing is expected to leave the blue channel full at this offset from
                // the particle.
                Assert.Equal(255, MonoGameTests.Pixel(g, (int)far.Position.X + 40, (int)far.Position.Y + 40).B);
            }
        }
    }
}
