/*
 * Sets up, spawns and moves particles in 3D space for an emitter that belongs to a Stage. The
 * stage supplies its random generator, step counter and game. SpawnBurst draws random lifespan,
 * speed, direction, spin and scale for each particle and builds a template particle. SpawnParticle
 * clones that template onto this emitter, registers the clone and places it relative to Origin. On
 * each update DoUpdate advances the particle's position, velocity and angle once per step, then
 * calls Update.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using UseFullness;
using DalmeDex.Foundation;
using DalmeDex.Graphics;

namespace DalmeDex
{
    /// <summary>
    /// An emitter is bound to one Stage for its whole life, and registers itself with that stage
    /// when it is constructed.
    /// </summary>
    public class ParticleEmitter3D :
        ParticleEmitter<Particle3D, Vector3, ParticleEmitter3D>
    {
        Stage _stage;
        public Stage Stage
        {
            get{return _stage;}
            private set{_stage=value;}
        }
        public ParticleEmitter3D(Stage stage, Vector3 origin, TextureImage texture)
            : base(origin, texture)
        {
            // The stage is checked for null or disposed before it is stored, and only then does
            // the emitter register itself with it.
            Stage=stage.CheckNullDisposed();
            stage.Register(this);
        }
        public ParticleEmitter3D(Stage stage, Vector3 origin, string textureName)
            : base(origin, GetLoadedTexture(stage, textureName))
        {
            Stage=stage;
            stage.Register(this);
        }
        static TextureImage GetLoadedTexture(Stage stage, string textureName)
        {
            // Looks the texture up through the stage's game; the second argument is the parameter
            // name, passed along with the lookup.
            return stage.CheckNullDisposed().Game.Drawing.GetLoadedTexture(textureName, "textureName");
        }

        /// <summary>
        /// Randomness, the step count and the game all come from the stage, so every emitter on one
        /// stage shares them.
        /// </summary>
        public sealed override RandomGen RandomGenerator {get{return Stage.RandomGenerator;}}
        public sealed override int Step {get{return Stage.Step;}}
        public sealed override ZenroRoGame Game {get{return Stage.Game;}}

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        RangeFloat _rangePitch=new RangeFloat(0, (float)Math.PI);
        public RangeFloat ParticleDirectionPitchRadians
        {
            get{return _rangePitch;}
            set{_rangePitch=AngleVector2.CheckAngleHalfRadians(value);}
        }
        /// <summary>
        /// The degree views convert to and from radians and assign through the radian setters, so
        /// the same checks apply.
        /// </summary>
        public RangeFloat ParticleDirectionPitchDegrees
        {
            get{return MathFuncs.RadiansToDegrees(_rangePitch);}
            set{ParticleDirectionPitchRadians=MathFuncs.DegreesToRadians(value);}
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        RangeFloat _rangeYaw=RangeFloat.TwoPi;
        public RangeFloat ParticleDirectionYawRadians
        {
            get{return _rangeYaw;}
            set{_rangeYaw=AngleVector2.CheckAngleRadians(value);}
        }
        public RangeFloat ParticleDirectionYawDegrees
        {
            get{return MathFuncs.RadiansToDegrees(_rangeYaw);}
            set{ParticleDirectionYawRadians=MathFuncs.DegreesToRadians(value);}
        }
        RangeFloat _rotSpeed=0;
        public RangeFloat ParticleRotationSpeedRadians
        {
            get{return _rotSpeed;}
            set{_rotSpeed=AngleVector2.CheckRotationRangeRadians(value);}
        }
        public RangeFloat? ParticleRotationSpeedDegrees
        {
            get{return MathFuncs.RadiansToDegrees(_rotSpeed);}
            set{ParticleRotationSpeedRadians=MathFuncs.DegreesToRadians(value.Value);}
        }

        /// <summary>
        /// Keeps the start direction and rescales it to endVelocity, then spreads the change evenly
        /// over the lifespan. For example, start (3,4,0) has length 5; with endVelocity 10 the
        /// target is (6,8,0), the change is (3,4,0), and over 10 steps the acceleration is
        /// (0.3,0.4,0).
        /// </summary>
        public override Vector3 GetAcceleration(Vector3 startVelocityVector, float endVelocity, int lifespan)
        {
            var s=startVelocityVector.Length();
            // A zero-length start velocity has no direction to rescale, and dividing by s would
            // fail, so the particle gets no acceleration.
            if(s==0) return Vector3.Zero;
            var v=(startVelocityVector*endVelocity)/s;
            var dv=v-startVelocityVector;
            var accel=dv/lifespan;
            return accel;
        }

        internal override void DoUpdate(Particle3D particle)
        {
            base.DoUpdate(particle);
            // On the step the particle is born it stays where it was spawned; movement begins on
            // the next step.
            if(particle.Age!=0)
            {
                // Position moves by the current velocity before acceleration changes that
                // velocity, so each step uses the velocity from the end of the previous step.
                particle.Position+=particle.VelocityVector;
                particle.VelocityVector+=particle.Acceleration;
                particle.AngleRadians+=particle.RotationSpeedRadians;
            }
            Update(particle);
        }

        /// <summary>
        /// Returns null when count is zero or negative; otherwise the array holds one spawned
        /// particle per slot.
        /// </summary>
        public Particle3D[] SpawnBurst(int count)
        {
            if(count<=0) return null;
            var results=new Particle3D[count];
            for(var i=0;i<results.Length;i++)
            {
                int lifespan;
                float velocity, endVelocity, spawnDistance;
                SpriteFrame frame;
                Vector2 scaleStart, scaleEnd;
                RandomParticle(out lifespan, out velocity, out endVelocity, out spawnDistance, out frame, out scaleStart, out scaleEnd);
                var pitch=RandomGenerator.GetFloat(ParticleDirectionPitchRadians, false);
                var yaw=RandomGenerator.GetFloat(ParticleDirectionYawRadians, false);
                var rot=RandomGenerator.GetFloat(ParticleRotationSpeedRadians, false);
                var startAngle=RandomGenerator.GetFloat(ParticleAngleStartRadians, false);

                // The offset uses the same yaw and pitch as the velocity, so each particle starts
                // spawnDistance out along its own direction of travel.
                var velocityVector=AngleVector3.GetXYZRadians(velocity, yaw, pitch);
                var accel=GetAcceleration(velocityVector, endVelocity, lifespan);

                var offset=AngleVector3.GetXYZRadians(spawnDistance, yaw, pitch);
                // The new particle is only a template: SpawnParticle registers a clone, and the
                // template is disposed when the using block ends. Scale changes linearly, by
                // (scaleEnd-scaleStart)/lifespan per step.
                using(var particle=new Particle3D(lifespan, velocityVector, accel, ParticleTintStart, frame, scaleStart, (scaleEnd-scaleStart)/lifespan, startAngle, rot))
                {
                    results[i]=SpawnParticle(particle, offset);
                }
            }
            return results;
        }
        internal sealed override void RandomBurst()
        {
            // A drawn size of zero or less stops further bursts. SpawnBurst then returns null
            // without spawning anything.
            var size=RandomGenerator.GetInt(BurstSize);
            if(size<=0) StopBursts();
            SpawnBurst(size);
        }
        internal override void Draw(){}

        /// <summary>
        /// Returns null for a null template. The clone is tied to this emitter and registered
        /// before its position is set to Origin plus the offset.
        /// </summary>
        public override Particle3D SpawnParticle(Particle3D basis, Vector3 offset)
        {
            if(basis==null) return null;
            var particle=basis.Clone(this);
            RegisterParticle(particle);
            particle.Position=offset+Origin;
            return particle;
        }
    }
}
