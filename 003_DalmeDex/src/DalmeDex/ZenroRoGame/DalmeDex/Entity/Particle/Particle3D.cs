/*
 * A 3D particle that keeps its own position, velocity and acceleration vectors and a rotation
 * speed, while its game and age come from the emitter it belongs to. The internal constructor
 * records the emitter and copies the emitter's current step into BeginStep, so Age is measured in
 * emitter steps from that point. Clone builds a new particle through that same constructor, so a
 * copy's age starts over at the emitter's current step.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UseFullness;
using DalmeDex.Foundation;
using DalmeDex.Graphics;

namespace DalmeDex
{
    public sealed class Particle3D :
        Particle<Vector3>,
        IEntity3D,
        ICloneable<Particle3D>
    {
        private Vector3 _position;
        private Vector3 _velocity;
        private Vector3 _acceleration;
        private ParticleEmitter3D _emitter;

        /// <summary>
        /// Stored in radians; the degree property converts on every read and write instead of
        /// keeping a second field.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private float _rotSpeed = 0f;

        /// <summary>
        /// Packs the source rectangle, origin and flip into a SpriteFrame and defers to the
        /// frame-based constructor.
        /// </summary>
        public Particle3D(
			int lifespan,
			Vector3 velocity,
			Vector3 acceleration,
			Color tint,
			Rectangle? sourceRectangle,
			Vector2? origin,
			SpriteEffects flip,
			Vector2 scale,
			Vector2 scaleChange,
			float angleRadians,
			float rotateSpeedRadians) :
            this(lifespan, velocity, acceleration, tint,
                new SpriteFrame(sourceRectangle, origin, flip), scale,
                scaleChange, angleRadians, rotateSpeedRadians)
		{
			this.RotationSpeedRadians = rotateSpeedRadians;
		}

        public Particle3D(int lifespan, Vector3 velocity, Vector3 acceleration, Color tint, SpriteFrame frame, Vector2 scale, Vector2 scaleChange, float angleRadians, float rotateSpeedRadians) : base(lifespan, velocity, acceleration, tint, frame, scale, scaleChange, angleRadians)
            {
            this.RotationSpeedRadians = rotateSpeedRadians;
        }
        
        /// <summary>
        /// With a null emitter, BeginStep is left unassigned, and Age and Game report -1 and null.
        /// </summary>
        internal Particle3D(ParticleEmitter3D emitter, int lifespan, Vector3 velocity, Vector3 acceleration, Color tint, SpriteFrame frame, Vector2 scale, Vector2 scaleChange, float angleRadians, float rotateRadians)
            : this(lifespan, velocity, acceleration, tint, frame, scale, scaleChange, angleRadians, rotateRadians)
        {
            this.Emitter = emitter;
            if (emitter != null) this.BeginStep = emitter.Step;
        }
		
		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>The position.</value>
		public override Vector3 Position
		{
			get { return this._position;}
			set { this._position = (value);}
		}
		
        /// <summary>
        /// Gets or sets the velocity vector.
        /// </summary>
        /// <value>The velocity vector.</value>
        public override Vector3 VelocityVector
        {
            get { return this._velocity; }
            set { this._velocity = (value); }
        }

        /// <summary>
        /// Gets or sets the acceleration.
        /// </summary>
        /// <value>The acceleration.</value>
        public override Vector3 Acceleration
        {
            get { return this._acceleration; }
            set { this._acceleration = (value); }
        }

		/// <summary>
		/// Gets or sets the rotation speed radians.
		/// </summary>
		/// <value>The rotation speed radians.</value>
		public float RotationSpeedRadians
		{
			get { return _rotSpeed; }
			// Every assignment passes through CheckRotationRadians, so the stored value is
			// whatever that check returns, not necessarily the raw input.
			set { _rotSpeed = AngleVector2.CheckRotationRadians(value); }
		}
		
		/// <summary>
		/// Gets or sets the rotation speed degrees.
		/// </summary>
		/// <value>The rotation speed degrees.</value>
		public float RotationSpeedDegrees
		{
			get { return MathHelper.ToDegrees(_rotSpeed); }
			// Routes through RotationSpeedRadians so the same check applies; for example, 90
			// degrees becomes about 1.5708 radians before the check.
			set { RotationSpeedRadians = MathHelper.ToRadians (value); }
		}
		
		#region ICloneable implementation
		/// <summary>
		/// Clone this instance.
		/// </summary>
		public new Particle3D Clone ()
		{
		    #region Unseal Particle<T>
            // Reuses the current emitter, so the copy shares it but gets a fresh BeginStep.
            Particle3D p = Clone(Emitter);
		    p.Tint = Tint;
            #endregion

			return p;
		}

        internal Particle3D Clone(ParticleEmitter3D emitter)
        {
            return new Particle3D(emitter, Lifespan, VelocityVector, Acceleration, Tint, Frame, Scale, ScaleChange, AngleRadians, RotationSpeedRadians);
        }

        /// <summary>
        /// The non-generic interface call returns the same typed copy as the public Clone.
        /// </summary>
        object ICloneable.Clone()
		{
			return this.Clone();
		}
		#endregion
		
        /// <summary>
        /// Gets or sets the emitter.
        /// </summary>
        /// <value>The emitter.</value>
        public ParticleEmitter3D Emitter
        {
            get { return this._emitter; }
            // Only the internal constructor assigns this.
            private set { this._emitter = (value); }
        }

        public sealed override ZenroRoGame Game
        {
            get
            {
                if (Emitter == null) return null;

                return Emitter.Game;
            }
        }

        public sealed override int Age
        {
            get
            {
                if (Emitter == null) return -1;

                // Counts steps since creation: if the particle was created at emitter step 100 and
                // the emitter is now at step 120, Age is 20.
                return Emitter.Step - BeginStep;
            }
        }
    }
}
