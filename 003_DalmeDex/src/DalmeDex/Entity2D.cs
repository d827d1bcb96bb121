// ReSharper disable RedundantIfElseBlock
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using UseFullness;
using DalmeDex.Foundation;
using DalmeDex.Graphics;
using Microsoft.Xna.Framework.Graphics;
using DalmeDex.Linq;

// ReSharper disable once CheckNamespace
namespace DalmeDex
{
    /// <summary>
    /// A game element with a position, a layer, direction, speed, an angle and an intersect model.
    /// Must inherit from this or implement it.
    /// </summary>
    public abstract class Entity2D : Foundation.Entity<Vector2>, IEntity2D
    {
        #region Constructors

        /// <summary>
        /// The base constructor runs first and stores the motion values. The layer is then checked
        /// with CheckNullDisposed and stored, and that must happen before _stepCreated reads
        /// Layer.Step. Because the creation step equals the layer's current step, Age starts at 0,
        /// so the first DoUpdate neither moves nor accelerates the entity. Registering with the
        /// layer comes last.
        /// </summary>
        public Entity2D(Layer2D layer, Vector2 position, Vector2 velocityVector, Vector2 acceleration)
            : base(position, velocityVector, acceleration)
        {
            Layer = layer.CheckNullDisposed();
            _stepCreated = Layer.Step;
            Layer.Register(this);
        }
        /// <summary>
        /// Acceleration defaults to zero, so the velocity stays constant unless it is changed
        /// later.
        /// </summary>
        public Entity2D(Layer2D layer, Vector2 position, Vector2 velocityVector) : this(layer, position, velocityVector, Vector2.Zero)
        {

        }
        /// <summary>
        /// Velocity and acceleration both default to zero, so the entity stays still until its
        /// motion properties are set.
        /// </summary>
        public Entity2D(Layer2D layer, Vector2 position) : this(layer, position, Vector2.Zero)
        {

        }
        #endregion

        #region Properties

        /// <summary>
        /// This resolves through Layer, so it is only meaningful after the constructor has assigned
        /// the layer.
        /// </summary>
        public override ZenroRoGame Game
        {
            get { return Layer.Game; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _stepCreated;
        public Layer2D Layer { get; private set; }
        /// <summary>
        /// Returns the step this object was created on.
        /// </summary>
        public override int StepCreated
        {
            get
            {
                return _stepCreated;
            }
        }
        /// <summary>
        /// This follows the layer's step counter, so Age (OwnerStep minus StepCreated) grows by one
        /// each time the layer advances. For example, an entity created at layer step 10 has Age 4
        /// at layer step 14.
        /// </summary>
        public override int OwnerStep
        {
            get
            {
                return Layer.Step;
            }
        }
        /// <summary>
        /// Returns null if not using an intersect model
        /// </summary>
        public virtual IntersectModel2D IntersectModel
        {
            // DoIntersect skips entities whose model is null, so a subclass must override this to
            // take part in collision checks.
            get
            {
                return null;
            }
        }
        #endregion

        #region Angles

        private float _angleRadians;
        public float AngleRadians
        {
            get
            {
                return _angleRadians;
            }
            set
            {
                // Every write goes through CheckAngleRadians, including writes from AngleDegrees
                // and from DoUpdate.
                _angleRadians = AngleVector2.CheckAngleRadians(value);
            }
        }
        public float AngleDegrees
        {
            get
            {
                return MathHelper.ToDegrees(_angleRadians);
            }
            set
            {
                // The value is routed through AngleRadians, so the same angle check applies to
                // degrees.
                AngleRadians = MathHelper.ToRadians(value);
            }
        }
        /// <summary>
        /// Null means no spin. In that case DoUpdate points the angle along the velocity.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float? _rotSpeed = null;
        public float? RotationSpeedRadians
        {
            get
            {
                return _rotSpeed;
            }
            set
            {
                // Null clears the spin. Any other value passes CheckRotationRadians before it is
                // stored.
                _rotSpeed = value == null ? (float?)null :
                    AngleVector2.CheckRotationRadians(value.Value);
            }
        }
        public float? RotationSpeedDegrees
        {
            get
            {
                return _rotSpeed == null ? (float?)null
                    : MathHelper.ToDegrees(_rotSpeed.Value);
            }
            set
            {
                // The value is checked in degrees and then stored in radians, so both properties
                // share one field. For example, 90 is stored as about 1.5708 if the check returns
                // it unchanged.
                _rotSpeed = value == null ? (float?)null :
                    MathHelper.ToRadians(AngleVector2.CheckRotationDegrees(value.Value));
            }
        }

        #endregion

        #region Motion properties

        /// <summary>
        /// These are sealed auto-properties, so the base constructor's assignments land directly in
        /// their backing fields.
        /// </summary>
        public sealed override Vector2 Position { get; set; }
        public sealed override Vector2 VelocityVector { get; set; }
        public sealed override Vector2 Acceleration { get; set; }

        #endregion

        #region Intersect

        /// <summary>
        /// DoIntersect calls this on both entities of each intersecting pair. The default does
        /// nothing.
        /// </summary>
        public virtual void OnIntersect(Entity2D other) { }

        /// <summary>
        /// Each step adds the velocity to the position once. For example, position (10,5) with
        /// velocity (2,-1) becomes (12,4). The base DoUpdate calls this only when Age is not 0.
        /// </summary>
        protected override Vector2 Move()
        {
            return Position + VelocityVector;
        }
        /// <summary>
        /// The base runs Update, then Move, then DoIntersect. Acceleration is added only
        /// afterwards, so it affects the next step's move. For example, with velocity (1,0) and
        /// acceleration (0,1), this step moves by (1,0) and the velocity then becomes (1,1).
        /// </summary>
        internal override void DoUpdate(GameTime gameTime)
        {
            base.DoUpdate(gameTime);
            // Update or an intersection handler may have disposed the entity. In that case motion
            // and angle are left as they are.
            if (IsDisposed) return;
            // On the creation step (Age 0) neither acceleration nor spin is applied, which matches
            // the base skipping Move.
            if (Age != 0)
            {
                VelocityVector += Acceleration;
                if (_rotSpeed.HasValue)
                {
                    AngleRadians += _rotSpeed.Value;
                }
            }
            // With no spin and a nonzero velocity, the angle follows the direction of travel and
            // replaces any angle set by hand. With zero velocity, the last angle is kept. This
            // also runs at Age 0.
            if (VelocityVector != Vector2.Zero && !_rotSpeed.HasValue)
            {
                AngleRadians = AngleVector2.GetAngleRadians(VelocityVector);
            }
        }
        /// <summary>
        /// The checks are skipped for a disposed entity, for a null model, and for a model that has
        /// neither point shapes nor rays.
        /// </summary>
        internal sealed override void DoIntersect()
        {
            if (IsDisposed || IntersectModel == null ||
                IntersectModel.CountPointsShapes == 0 &&
                IntersectModel.RayCount == 0) return;
            // Every entity in every layer listed by Layer.Intersections is tested against this
            // one.
            foreach (var layer in Layer.Intersections)
            {
                foreach (var other in layer.Entities)
                {
                    if (other == null || other.IsDisposed) continue;
                    //the other guy's info
                    var otherPos = other.Position;
                    // The other entity's position is expressed relative to this one for the model
                    // test. For example, this at (100,100) and other at (110,95) gives (10,-5).
                    var otherOffset = otherPos - Position;

                    //check collisions
                    var result = this.IntersectModel.IntersectAll(other.IntersectModel, otherOffset);
                    // Both handlers run on a hit. other.OnIntersect is called even if
                    // this.OnIntersect has just disposed this entity.
                    if (result == IntersectType.Intersect)
                    {
                        //signal each other
                        this.OnIntersect(other);
                        other.OnIntersect(this);
                    }
                    // A handler may have disposed this entity, so scanning stops at once in both
                    // loops.
                    if (IsDisposed)
                    {
                        break;
                    }
                }
                if (IsDisposed)
                {
                    break;
                }
            }
        }

        #endregion

        #region Draw methods

        #region Draw2DSprite
        /// <summary>
        /// This turns an entity-relative offset into a world position. Null options become a
        /// default instance, which is returned through ref so the drawing call receives it. The
        /// offset is optionally rotated by AngleRadians and then added to the position, which is
        /// optionally rounded. For example, offset (4,-2) with position (10,3) and neither option
        /// set gives (14,1).
        /// </summary>
        void checkDraw(ref DrawEntity2DOptions options, ref Vector2 offset)
        {
            if (options == null) options = new DrawEntity2DOptions();
            // ReSharper disable ConditionIsAlwaysTrueOrFalse
            if (options.RotateOffset)
                offset = offset.RotateRadians(AngleRadians);
            var myPos = options.RoundPosition ? VectorExtensions.Round(Position) : Position;
            offset = offset + myPos;
        }
        #region Simple Texture string name

        /// <summary>
        /// After checkDraw the offset is an absolute position, which is handed to the game's
        /// drawing service.
        /// </summary>
        public void Draw2DSprite(string textureName, Vector2 offset, DrawEntity2DOptions options)
        {
            checkDraw(ref options, ref offset);
            Game.Drawing.Draw2DSprite(textureName, offset, options);
        }

        /// <summary>
        /// Point overloads convert the offset to a Vector2 and then delegate.
        /// </summary>
        public void Draw2DSprite(string textureName, Point offset, DrawEntity2DOptions options)
        {
            Draw2DSprite(textureName, offset.GetVector(), options);
        }

        /// <summary>
        /// With no offset, the sprite is drawn at the entity's own position.
        /// </summary>
        public void Draw2DSprite(string textureName, DrawEntity2DOptions options)
        {
            Draw2DSprite(textureName, Vector2.Zero, options);
        }
        #endregion

        #region Simple Texture class
        /// <summary>
        /// This works like the texture-name overload but takes a TextureImage.
        /// </summary>
        public void Draw2DSprite(TextureImage texture, Vector2 offset, DrawEntity2DOptions options)
        {
            checkDraw(ref options, ref offset);
            Game.Drawing.Draw2DSprite(texture, offset, options);
        }

        public void Draw2DSprite(TextureImage texture, Point offset, DrawEntity2DOptions options)
        {
            Draw2DSprite(texture, offset.GetVector(), options);
        }

        public void Draw2DSprite(TextureImage texture, DrawEntity2DOptions options)
        {
            Draw2DSprite(texture, Vector2.Zero, options);
        }
        #endregion

        #region Simple Texture2D
        /// <summary>
        /// This works like the texture-name overload but takes a Texture2D.
        /// </summary>
        public void Draw2DSprite(Texture2D texture, Vector2 offset, DrawEntity2DOptions options)
        {
            checkDraw(ref options, ref offset);
            Game.Drawing.Draw2DSprite(texture, offset, options);
        }

        public void Draw2DSprite(Texture2D texture, Point offset, DrawEntity2DOptions options)
        {
            Draw2DSprite(texture, offset.GetVector(), options);
        }

        public void Draw2DSprite(Texture2D texture, DrawEntity2DOptions options)
        {
            Draw2DSprite(texture, Vector2.Zero, options);
        }
        #endregion
        #endregion
        #endregion

    }
}
// ReSharper restore RedundantIfElseBlock
