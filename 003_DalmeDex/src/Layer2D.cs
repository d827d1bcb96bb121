/*
 * A drawable layer owned by a Stage or Menu, its commander, from which it takes its game, step and
 * random generator. It keeps the set of intersecting layers, which must share that commander, plus
 * ordered lists of entities and particle emitters that register themselves through the internal
 * Register methods. Update advances entities and then emitters and drops every item that has been
 * disposed, Draw renders the live ones in the same order, and Dispose releases all of them. The
 * generic subclasses add a strongly typed handle to the owning stage or menu.
 */
namespace DalmeDex
{
    using System;
    using Microsoft.Xna.Framework;
    using System.Collections.Generic;
    using UseFullness;
    using DalmeDex.Foundation;
    using UseFullness.Linq;

    public class Layer2D : FadeUser
    {
        private HashSet<Layer2D> _intersec;
        private LinkedList<ParticleEmitter2D> _partEmitters;
        private LinkedList<Entity2D> _entities;

        internal CommandUser Commander { get; private set; }

        /// <summary>
        /// cName is used only as the parameter name in null or disposed errors from the public
        /// constructors. A null intersections argument gives an empty set, and duplicate layers
        /// collapse into one entry.
        /// </summary>
        private Layer2D(CommandUser commander, IEnumerable<Layer2D> intersections, string cName)
        {
            this.Commander = ExceptionHelper.CheckNullDisposed(commander, cName);
            if (intersections == null)
            {
                this._intersec = new HashSet<Layer2D>();
            }
            else
            {
                this._intersec = new HashSet<Layer2D>();
                foreach (Layer2D layer in intersections)
                {
                    ExceptionHelper.CheckElementNullDisposed(layer, "intersections");
                    // Any layer belonging to a different stage or menu is rejected with
                    // ArgumentException, so every intersection shares this layer's commander.
                    if (layer.Commander != commander)
                        throw new ArgumentException("A layer was initialized with a different commander from that of the current instance!", "intersections");
                    this._intersec.Add(layer);
                }
            }
            // The public read-only views wrap the private collections, which Register and Update
            // keep changing.
            this.Intersections = new ReadOnlySet<Layer2D>(this._intersec);

            this._partEmitters = new LinkedList<ParticleEmitter2D>();
            this.ParticleEmitters = new ReadOnlyCollection<ParticleEmitter2D>(this._partEmitters);

            this._entities = new LinkedList<Entity2D>();
            this.Entities = new ReadOnlyCollection<Entity2D>(this._entities);
        }

        public Layer2D(Stage stage, IEnumerable<Layer2D> intersections = null)
            : this(stage, intersections, "stage")
        {
        }

        public Layer2D(Menu menu, IEnumerable<Layer2D> intersections = null)
            : this(menu, intersections, "menu")
        {
        }

        public ReadOnlySet<Layer2D> Intersections { get; private set; }
        public ReadOnlyCollection<ParticleEmitter2D> ParticleEmitters { get; private set; }

        /// <summary>
        /// Emitters are appended, and insertion order is the order used by Update and Draw.
        /// </summary>
        internal void Register(ParticleEmitter2D emitter)
        {
            this._partEmitters.AddLast(emitter);
        }

        public ReadOnlyCollection<Entity2D> Entities { get; private set; }

        internal void Register(Entity2D entity)
        {
            this._entities.AddLast(entity);
        }

        public RandomGen RandomGenerator
        {
            get { return this.Commander.RandomGenerator; }
        }

        public sealed override int Step
        {
            get { return this.Commander.Step; }
        }

        public sealed override ZenroRoGame Game
        {
            get { return this.Commander.Game; }
        }

        protected sealed override void Update(GameTime gameTime)
        {
            // An entity disposed during its own DoUpdate is removed in this same pass; one
            // disposed earlier is skipped and removed.
            this._entities.RemoveAll((curEnt) =>
    {
        if (!curEnt.IsDisposed)
            curEnt.DoUpdate(gameTime);
        return curEnt.IsDisposed;
    });
            // Emitters are updated only after every entity has been updated for this frame.
            this._partEmitters.RemoveAll((emitter) =>
            {
                if (!emitter.IsDisposed)
                    emitter.Update();
                return emitter.IsDisposed;
            });
        }

        protected sealed override void Draw(GameTime gameTime)
        {
            foreach (Entity2D curEnt in this._entities)
            {
                // Items disposed since the last Update are still in the lists, so they are skipped
                // here.
                if (!curEnt.IsDisposed)
                    curEnt.Draw(gameTime);
            }
            foreach (ParticleEmitter2D emitter in this._partEmitters)
            {
                if (!emitter.IsDisposed)
                    emitter.Draw();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Children are released only on explicit disposal, emitters first and then entities.
            if (!disposing)
                return;
            foreach (ParticleEmitter2D emit in this._partEmitters)
                emit.Dispose();
            foreach (Entity2D ent in this._entities)
                ent.Dispose();
        }

        internal sealed override void DoEndRun()
        {
        }
    }

    public class Layer2DStage<TStage> : Layer2D
        where TStage : Stage
    {
        public Layer2DStage(TStage stage, IEnumerable<Layer2D> intersections = null)
            : base(stage, intersections)
        {
            this.Stage = stage;
        }

        public TStage Stage { get; private set; }
    }

    public class Layer2DMenu<TMenu> : Layer2D
       where TMenu : Menu
    {
        public Layer2DMenu(TMenu menu, IEnumerable<Layer2D> intersections = null)
            : base(menu, intersections)
        {
            this.Menu = menu;
        }

        public TMenu Menu { get; private set; }
    }
}
