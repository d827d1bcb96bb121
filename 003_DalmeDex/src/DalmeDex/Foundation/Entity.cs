/*
 * Base for game objects that are updated and drawn, generic over the vector type. Subclasses
 * supply the position, velocity, acceleration, game, creation step and owner step, and Age is
 * derived from the last two. Each DoUpdate runs the subclass Update, then moves by Move when Age
 * is not 0, then runs the subclass intersection check. Dispose runs EndRun and Dispose(true) once
 * and then marks the object as disposed.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UseFullness;

namespace DalmeDex.Foundation
{
    /// <summary>
    /// An object that exists in a layer and can be updated/drawn.  All actual game objects have to inherit from this class or implement it.
    /// </summary>
    public abstract class Entity<TVector> : IEntity<TVector>, IDrawUpdateBegin, IDisposableCheck, IStep, IGameElement
        where TVector : struct, IEquatable<TVector>
    {
        #region Constructors

        /// <summary>
        /// The constructor assigns through the abstract properties, so derived overrides run before
        /// the derived constructor body. It is internal, so only this assembly can subclass
        /// directly.
        /// </summary>
        internal Entity(TVector position, TVector velocity, TVector acceleration)
        {
            Position = position;
            VelocityVector = velocity;
            Acceleration = acceleration;
        }
        #endregion

        #region Properties

        public abstract ZenroRoGame Game { get; }
        public abstract int StepCreated { get; }
        public abstract int OwnerStep { get; }
        /// <summary>
        /// For example, an entity created on step 5 whose owner is on step 8 has Age 3.
        /// </summary>
        public int Age
        {
            get
            {
                return OwnerStep - StepCreated;
            }
        }
        /// <summary>
        /// IStep consumers see the entity's age, not the owner's absolute step.
        /// </summary>
        int IStep.Step { get {return Age; } }

        #endregion

        #region Motion properties

        public abstract TVector Position { get; set; }
        public abstract TVector VelocityVector { get; set; }
        public abstract TVector Acceleration { get; set; }

        #endregion

        #region Intersect

        /// <summary>
        /// Returns the position the object moves to on this step.
        /// </summary>
        /// <returns></returns>
        protected abstract TVector Move();
        internal abstract void DoIntersect();

        #endregion

        #region Update/Draw

        /// <summary>
        /// Update runs first, so velocity changes made there apply to this step's move. At Age 0
        /// there is no move, so the entity first appears at its constructor position.
        /// </summary>
        internal virtual void DoUpdate(GameTime gameTime)
        {
            Update(gameTime);
            // ReSharper disable CompareOfFloatsByEqualityOperator

            if (Age != 0) Position = Move();
            // ReSharper restore CompareOfFloatsByEqualityOperator
            DoIntersect();
        }
        public virtual void Update(GameTime gameTime)
        {

        }
        public abstract void Draw(GameTime gameTime);
        #endregion

        #region BeginRun/EndRun

        public virtual void BeginRun()
        {

        }
        public void EndRun()
        {
        }
        #endregion

        #region Implementation of IDisposableCheck

        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Repeated calls return at once. IsDisposed becomes true only after Dispose(true) has
        /// returned.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed) return;
            EndRun();
            Dispose(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {

        }
        /// <summary>
        /// The finalizer calls only Dispose(false), not EndRun.
        /// </summary>
        ~Entity()
        {
            Dispose(false);
        }
        #endregion

    }
}
