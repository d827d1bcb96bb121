/*
 * Emits 2D particles for a layer, whose random generator, game and step counter it borrows and
 * with which it registers itself on construction. Each burst picks one direction per particle by
 * burst type, then derives a velocity, a constant per-step acceleration toward an end speed, a
 * spawn offset and a starting angle, and clones a template particle into place at the origin. Each
 * update moves a particle by its velocity before adding acceleration, then either spins it at a
 * fixed rate or turns it to face its motion. Drawing sends every particle to the game's sprite
 * drawer with one texture and blend state.
 */
namespace DalmeDex
{
	using System;
	using System.Diagnostics;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using UseFullness;
	using DalmeDex.Foundation;
	using DalmeDex.Graphics;
	
	public class ParticleEmitter2D : ParticleEmitter<Particle2D, Vector2, ParticleEmitter2D>
	{
		private Layer2D _layer;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RangeFloat _direction = RangeFloat.TwoPi;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RangeFloat _angleOffset = 0;
		
		/// <summary>
		/// Null means particles do not spin and instead face their direction of travel; a
		/// zero-width range gives every particle the same fixed spin rate.
		/// </summary>
		private RangeFloat? _rotSpeed = (RangeFloat)0;
		
		private BurstType _burstType = BurstType.Random;
		
		#region Constructor
		public ParticleEmitter2D(Layer2D layer, Vector2 origin, TextureImage texture)
			: base(origin, texture)
		{
			Layer = ExceptionHelper.CheckNullDisposed(layer);
			layer.Register(this);
		}
		
		public ParticleEmitter2D(Layer2D layer, Vector2 origin, string textureName)
			: base(origin, GetLoadedTexture(layer, textureName))
		{
			// The layer is already checked in GetLoadedTexture, which runs first as the base
			// constructor's argument.
			Layer = layer;
			layer.Register(this);
		}
		
		private static TextureImage GetLoadedTexture(Layer2D layer, string textureName)
		{
			return ExceptionHelper.CheckNullDisposed(layer).Game.Drawing.GetLoadedTexture(textureName, "textureName");
		}
		#endregion

		public Layer2D Layer
		{
			get { return _layer; }
			private set { _layer = value; }
		}
		public sealed override RandomGen RandomGenerator { get { return Layer.RandomGenerator; } }
		public sealed override ZenroRoGame Game { get { return Layer.Game; } }
		public sealed override int Step { get { return Layer.Step; } }
		
		public RangeFloat DirectionRangeRadians
		{
			get { return _direction; }
			set { _direction = AngleVector2.CheckAngleRadians(value); }
		}
		public RangeFloat DirectionRangeDegrees
		{
			get { return MathFuncs.RadiansToDegrees(_direction); }
			set { DirectionRangeRadians = MathFuncs.DegreesToRadians(value); }
		}


		public RangeFloat BurstAngleOffsetRadians
		{
			get { return _angleOffset; }
			set { _angleOffset = AngleVector2.CheckRotationRangeRadians(value); }
		}
		public RangeFloat BurstAngleOffsetDegrees
		{
			get { return MathFuncs.RadiansToDegrees(_angleOffset); }
			set { BurstAngleOffsetRadians = MathFuncs.DegreesToRadians(value); }
		}

		
		public RangeFloat? ParticleRotationSpeedRadians
		{
			get { return _rotSpeed; }
			set { _rotSpeed = AngleVector2.CheckRotationRangeRadians(value); }
		}
		public RangeFloat? ParticleRotationSpeedDegrees
		{
			get
			{
				// Null maps to null so the face-the-velocity mode survives the degree conversion.
				if (!_rotSpeed.HasValue) return null;
				return MathFuncs.RadiansToDegrees(_rotSpeed.Value); 
			}
			set {
				// Null is stored directly rather than going through the radians setter's check.
				if (!value.HasValue) _rotSpeed = null;
				else ParticleRotationSpeedRadians = MathFuncs.DegreesToRadians(value.Value); }
		}

		#region GetAcceleration
		/// <summary>
		/// Scales the start velocity to length endVelocity, keeping its direction, and spreads the
		/// difference evenly over the lifespan. Example: start (3,4) has length 5; endVelocity 10
		/// gives final (6,8), difference (3,4), and lifespan 5 gives (0.6,0.8) per step. A zero
		/// start velocity has no direction, so it gets no acceleration.
		/// </summary>
		public override Vector2 GetAcceleration(Vector2 startVelocityVector, float endVelocity, int lifespan)
		{
			float length = startVelocityVector.Length();
			if (length == 0.0f) return Vector2.Zero;
			Vector2 finalVelocity = (startVelocityVector * endVelocity) / length;
			Vector2 rate = (finalVelocity - startVelocityVector);
			Vector2 accel = (rate / (float)lifespan);
			return accel;
		}
		#endregion

		#region SpawnBurst
		public Particle2D[] SpawnBurst(BurstType burst, int count)
		{
			// No array is made for a zero or negative count; callers get null.
			if (count <= 0) return null;
			Particle2D[] particles = new Particle2D[count];
			
			float[] angles;
			if (count == 1)
			{
				angles = new float[1];
				// A single particle always takes a random direction within the range, whatever the
				// burst type.
				angles[0] = RandomGenerator.GetFloat(_direction, false);
			}
			else if (burst == BurstType.Even || burst == BurstType.JaggedOffset)
			{
				// The second argument is true only when the range spans exactly two pi.
				angles = _direction.Even(count, _direction.Length == MathHelper.TwoPi);
				// Even draws one offset and turns the whole fan by it; JaggedOffset draws a
				// separate offset for each angle.
				if (burst == BurstType.Even)
				{
					float offset = RandomGenerator.GetFloat(_angleOffset, false);
					for (int i = 0; i < count; i++) angles[i] += offset;
				}
				else
				{
					for (int i = 0; i < count; i++)
					{
						float offset = RandomGenerator.GetFloat(_angleOffset, false);
						angles[i] += offset;
					}
				}
			}
			else if (burst == BurstType.JaggedEven)
			{
				angles = _direction.Even(count, true);
				// Jitter is up to one spacing between neighbouring even angles; angles[1] exists
				// because count is at least 2 here.
				RangeFloat betweenRange = new RangeFloat(0.0f, angles[1] - angles[0]);
				for (int i = 0; i < count; i++)
				{
					float offset = RandomGenerator.GetFloat(betweenRange, true);
					angles[i] += offset;
				}
			}
			else
			{
				// Random, and any other burst type, draws each direction independently.
				angles = new float[count];
				for (int i = 0; i < count; i++) angles[i] = RandomGenerator.GetFloat(_direction, false);
			}
			
			for (int i = 0; i < count; i++)
			{
				// generate attributes for the given particle
				int lifespan;
				float speed, endSpeed, spawnDistance;
				SpriteFrame frame;
				Vector2 start, end;
				RandomParticle(
					out lifespan, out speed, out endSpeed, out spawnDistance,
					out frame, out start, out end);
				
				Vector2 velocity = AngleVector2.GetXYRadians(angles[i], speed);
				Vector2 accel = GetAcceleration(velocity, endSpeed, lifespan);
				// The offset runs along the same angle as the velocity, so a particle starts
				// spawnDistance out along its own path.
				Vector2 offset = AngleVector2.GetXYRadians(angles[i], spawnDistance);
				
				float? rotSpeed;
				if (!ParticleRotationSpeedRadians.HasValue) rotSpeed = null;
				else if (ParticleRotationSpeedRadians.Value.Length == 0)
					rotSpeed = ParticleRotationSpeedRadians.Value.Min;
				else rotSpeed = RandomGenerator.GetFloat(ParticleRotationSpeedRadians.Value, false);
				
				float angle;
				// Spinning particles start at the direction angle itself; non-spinning ones add a
				// random start angle.
				if (rotSpeed.HasValue) angle = 0.0f;
				else angle = RandomGenerator.GetFloat(ParticleAngleStartRadians, false);
				angle += angles[i];
				
				// The new particle is only a template: SpawnParticle clones it, and the using
				// block disposes the template afterwards.
				using (Particle2D basis = new Particle2D(
					lifespan, velocity, accel, ParticleTintStart, frame,
					start, (end - start)/(float)lifespan, angle, rotSpeed))
				{
					particles[i] = SpawnParticle(basis, offset);
				}
			}
			
			
			return particles;
		}
		#endregion
		
		#region SpawnParticle
		/// <summary>
		/// Spawns a particle at the emitter's origin with the given offset
		/// </summary>
		/// <param name="basis"></param>
		/// <param name="offset"></param>
		public sealed override Particle2D SpawnParticle(Particle2D basis, Vector2 offset)
		{
			if (basis == null) return null;
			Particle2D particle = basis.Clone(this);
			// The clone is registered first, then placed at origin plus offset.
			RegisterParticle(particle);
			particle.Position = offset + Origin;
			return particle;
		}
		#endregion
		
		#region RandomBurst, DoUpdate, Draw
		internal sealed override void RandomBurst()
		{
			int nParticles = RandomGenerator.GetInt(BurstSize);
			// SpawnBurst is still called, but it spawns nothing for a count of zero or less.
			if (nParticles <= 0) StopBursts();
			SpawnBurst(_burstType, nParticles);
		}
		
		/// <summary>
		/// This is the update for every particle made from this emitter.
		/// This virtual method can be overridden to change the behavior of
		/// the particle (Position, velocity, etc.)
		/// </summary>
		/// <param name="particle">Particle being updated</param>
		internal override void DoUpdate(Particle2D particle)
		{
			base.DoUpdate(particle);
			// A particle's first update, at age 0, leaves its spawn position and velocity
			// untouched.
			if (particle.Age != 0)
			{
				// update the particles position
				particle.Position += particle.VelocityVector;
				// update the particle's speed
				particle.VelocityVector += particle.Acceleration;
				// update the particle's angle to match its velocity
				// if it doesn't spin on its own
				if (particle.RotationSpeedRadians.HasValue)
				{
					particle.AngleRadians += particle.RotationSpeedRadians.Value;
				}
				else if (particle.VelocityVector != Vector2.Zero)
				{
					particle.AngleRadians = (float)Math.Atan2(
						particle.VelocityVector.Y, particle.VelocityVector.X);
				}
			}
			Update(particle);
		}
		
		/// <summary>
		/// Draws all of this emitter's Particles
		/// </summary>
		internal override void Draw ()
		{
			// One options object is reused for every particle, with its per-particle fields
			// overwritten on each pass.
			DrawSpriteOptions options = new DrawSpriteOptions();
			options.BlendState = BlendState;
			foreach (Particle2D particle in ParticleCollection)
			{
				options.AngleRadians = particle.AngleRadians;
				options.Tint = particle.Tint;
				options.Frame = particle.Frame;
				options.Resize = (Resizer)particle.Scale;
				Game.Drawing.Draw2DSprite(_texture, particle.Position, options);
			}
		}
		#endregion
	}
}
