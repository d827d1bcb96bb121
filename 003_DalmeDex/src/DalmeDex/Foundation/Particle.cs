/*
 * Holds a particle's drawing state (tint, scale, scale change, source rectangle, origin, flip and
 * a checked angle) along with its lifespan timing. Position, velocity, acceleration, Age and Game
 * come from subclasses. The constructor splits a SpriteFrame into separate properties, and Frame
 * recombines them on each read. BeginStep stays -1 until code in this assembly sets it. EndStep
 * and Progress are derived from BeginStep, Age and Lifespan.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UseFullness;
using DalmeDex.Graphics;

namespace DalmeDex.Foundation
{
    /// <summary>
    /// An object that will be placed in a ParticleEmitter container.  Must either inherit from this class or implement it.
    /// </summary>
    public abstract class Particle<TVector> : IEntity<TVector>, IDisposableCheck, IGameElement
        where TVector : struct, IEquatable<TVector>
    {
        #region Internal code

        /// <summary>
        /// A negative lifespan is clamped to 0. Position is not set here. Source rectangle, origin
        /// and flip are copied out of the frame.
        /// </summary>
        internal Particle(int lifespan, TVector vel, TVector accel, Color tint, SpriteFrame sFrame,  Vector2 scale, Vector2 scaleChange, float angleRadians)
        {
            this.Lifespan = Math.Max(0, lifespan);
            this.VelocityVector = vel;
            this.Tint = tint;
            this.Origin = sFrame.Origin;
            this.Scale = scale;
            this.ScaleChange = scaleChange;
            this.Acceleration = accel;
            this.AngleRadians = angleRadians;
            this.SourceRectangle = sFrame.SourceRectangle;
            this.Flip = sFrame.Flip;
        }
        #endregion

        #region Properties

        public abstract ZenroRoGame Game { get; }

        #endregion

        #region Age

        /// <summary>
        /// The value -1 marks a particle whose start step has not yet been assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _beginStep = -1;
        public int BeginStep
        {
            get
            {
                return _beginStep;
            }
            internal set
            {
                _beginStep = value;
            }
        }
        /// <summary>
        /// For example, BeginStep 20 with Lifespan 30 gives 50. The result is -1 whenever Game is
        /// null.
        /// </summary>
        public int EndStep
        {
            get
            {
                return Game == null ? -1 : BeginStep + Lifespan;
            }
        }
        public abstract int Age { get; }
        /// <summary>
        /// For example, Age 15 with Lifespan 60 gives 0.25. With Lifespan 0, float division gives
        /// infinity or NaN rather than throwing.
        /// </summary>
        internal float Progress { get { return (float)Age / Lifespan; } }
        public int Lifespan { get; private set; }

        #endregion

        #region Common properties

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Vector2 _scale = Vector2.One;
        public Vector2 Scale
        {
            get
            {
                return _scale;
            }
            set
            {
                _scale = value;
            }
        }
        private Vector2 _scaleChange = Vector2.Zero;
        public Vector2 ScaleChange
        {
            get
            {
                return _scaleChange;
            }
            set
            {
                _scaleChange = value;
            }
        }
        public Color Tint { get; set; }
        public Rectangle? SourceRectangle { get; set; }
        SpriteEffects _sefx = SpriteEffects.None;
        public SpriteEffects Flip
        {
            get
            {
                return _sefx;
            }
            set
            {
                _sefx = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        float _angle = 0;
        /// <summary>
        /// Every write, including writes from AngleDegrees, passes through CheckAngleRadians.
        /// </summary>
        public float AngleRadians
        {
            get
            {
                return _angle;
            }
            set
            {
                _angle = AngleVector2.CheckAngleRadians(value);
            }
        }
        public float AngleDegrees
        {
            get
            {
                return MathHelper.ToDegrees(_angle);
            }
            set
            {
                AngleRadians = MathHelper.ToRadians(value);
            }
        }
        #endregion

        #region Required motion properties

        public abstract TVector Position { get; set; }
        public abstract TVector VelocityVector { get; set; }
        public Vector2? Origin { get; set; }
        public abstract TVector Acceleration { get; set; }

        #endregion
        #region Inherited

        /// <summary>
        /// Each read builds a new SpriteFrame from the three properties. Setting Frame is the same
        /// as assigning SourceRectangle, Origin and Flip one by one.
        /// </summary>
        public SpriteFrame Frame
        {
            get
            {
                return new SpriteFrame(SourceRectangle, Origin, Flip);
            }
            set
            {
                SourceRectangle = value.SourceRectangle;
                Origin = value.Origin;
                Flip = value.Flip;
            }
        }
        #endregion

        #region Predefined implementation of IDisposableCheck

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Dispose only sets the flag. Repeated calls have no further effect, and no finalizer is
        /// declared.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
        }
        #endregion
    }
}
