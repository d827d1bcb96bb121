#region Using Directives

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UseFullness;
#endregion

namespace DalmeDex.Foundation
{
	#region IGameElement
	/// <summary>
	/// Description of IGameComponent.
	/// </summary>
	public interface IGameElement
	{
		ZenroRoGame Game {get;}
	}
    #endregion
	
    #region IGameElement<TGame>
    /// <summary>
    /// Object with specific game type.
    /// </summary>
    public interface IGameElement<TGame> :
        IGameElement
        where TGame: ZenroRoGame
    {
        /// <summary>
        /// This hides IGameElement.Game. An implementer needs both properties, and they should
        /// return the same object so both views agree.
        /// </summary>
        new TGame Game {get;}
    }
    #endregion
    
	#region IStep
    /// <summary>
    /// Object has a Steps.
    /// </summary>
	public interface IStep :
		IGameElement
	{
		int Step {get;}
	}
	#endregion
	
    #region IDrawUpdate
    /// <summary>
    /// Object has Update and Draw methods.
    /// </summary>
    /// <remarks>They are SHOULD NOT be draw-updated on their own.</remarks>
    public interface IDrawUpdate :
        IDisposableCheck,
        IGameElement
    {	
        /// <summary>
        /// Per the remark above, the owner calls these; an element is not expected to register
        /// itself for per-frame calls.
        /// </summary>
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime);
    }
    #endregion
    
    #region IDrawUpdateBegin
    /// <summary>
    /// Object has Beingin and Ending (specifically) update and draw methods.
    /// </summary>
    /// <remarks>They are SHOULD be manually begin and end runned step.</remarks>
    public interface IDrawUpdateBegin :
        IDrawUpdate,
        IStep
    {	
    	// 1) Begin Update
    	// 2) Component Update until done
    	// 3) End Update (Final Prep)
        void BeginRun();
        
        // 4) Begin Draw
        // 5) Component Draw until done
        // 6) Setup Final Texture
        // 7) Final Draw
        // 8) End Draw
        void EndRun();
    }
    #endregion
	
	#region MovableObject
	/// <summary>
	/// Defines an object that can be positioned and moved.
	/// </summary>
	public interface IEntity<TVector> :
        IDisposableCheck,
        IGameElement
		where TVector: struct, IEquatable<TVector>
	{
		/// <summary>
		/// TVector is a struct, so the getter returns a copy. Setting a component on that copy
		/// (entity.Position.X = ...) does not compile; assign a whole new vector instead.
		/// </summary>
		TVector Position
		{
			get; set;
		}
		
		TVector VelocityVector
		{
			get; set;
		}
		
		TVector Acceleration
		{
			get; set;
		}
	}
	#endregion
	
    #region IEntity2D
	public interface IEntity2D :
        IEntity<Vector2>
	{
		float AngleRadians
		{
			get; set;
		}
		
		/// <summary>
		/// Nullable here, so an implementer can report that there is no rotation speed at all,
		/// which is different from a speed of 0.
		/// </summary>
		float? RotationSpeedRadians
		{
			get; set;
		}
	}
    #endregion

    #region IEntity3D
	public interface IEntity3D :
        IEntity<Vector3>
	{
	}
    #endregion
}
