/*
 * Guard helpers that throw when an argument is null, disposed, empty or owned by a different
 * parent, and otherwise hand the argument back. Returning the argument lets a check be inlined in
 * an assignment, as RandomUpdate.set does with Game = ExceptionHelper.CheckNullDisposed(game).
 */
using System;
using UseFullness;

namespace DalmeDex.Foundation
{
	static class ExceptionHelper
	{
		/// <summary>
		/// Null is tested before IsDisposed so a null argument never has its property read; both
		/// exceptions carry paramName.
		/// </summary>
		public static T CheckNullDisposed<T>(this T obj, string paramName) where T : IDisposableCheck
		{
			if (obj == null)
				throw new ArgumentNullException(paramName);
			if (obj.IsDisposed)
				throw new ObjectDisposedException(paramName);
			return obj;
		}
		public static ZenroRoGame CheckNullDisposed(ZenroRoGame game)
		{
			// Each typed overload passes nameof of its own parameter, so the exception reports
			// "game", "stage" and so on rather than the caller's argument name.
			return CheckNullDisposed(game, nameof(game));
		}
		public static GameState CheckNullDisposed(this GameState gameState)
		{
			return CheckNullDisposed(gameState, nameof(gameState));
		}
		public static Stage CheckNullDisposed(this Stage stage)
		{
			return CheckNullDisposed(stage, nameof(stage));
		}
		public static Layer2D CheckNullDisposed(this Layer2D layer)
		{
			return CheckNullDisposed(layer, nameof(layer));
		}

		public static LoadingScreen CheckNullDisposed(LoadingScreen loadingScreen)
		{
			return CheckNullDisposed(loadingScreen, nameof(loadingScreen));
		}
		public static Menu CheckNullDisposed(Menu menu)
		{
			return CheckNullDisposed(menu, nameof(menu));
		}

		public static Entity2D CheckNullDisposed(Entity2D entity)
		{
			return CheckNullDisposed(entity, nameof(entity));
		}
		public static DalmeDex.Graphics.DrawingSystem CheckNullDisposed(this DalmeDex.Graphics.DrawingSystem drawing)
		{
			return CheckNullDisposed(drawing, nameof(drawing));
		}

		public static T CheckNull<T>(T item, string paramName)
		{
			if (item == null)
				throw new ArgumentNullException(paramName);
			return item;
		}
		/// <summary>
		/// Throws ArgumentException rather than a null or disposed exception because the bad item
		/// sits inside a collection argument; argName names that collection.
		/// </summary>
		public static TElement CheckElementNullDisposed<TElement>(TElement element, string argName) where TElement : IDisposableCheck
		{
			if (element == null)
			{ throw new ArgumentException("Null element in collection.", argName); }
			if (element.IsDisposed)
			{ throw new ArgumentException("Disposed element in collection.", argName); }
			return element;
		}
		/// <summary>
		/// Returns the exception without throwing it, so the caller writes throw
		/// ExceptionHelper.CollectEmpty(name).
		/// </summary>
		internal static ArgumentException CollectEmpty(string argName)
		{
			return new ArgumentException("The specified collection is empty.", argName);
		}
		/// <summary>
		/// Compares by reference, so an equal but distinct parent still fails; on a match the child
		/// is returned for chaining.
		/// </summary>
		internal static TChild ParentMismatch<TParent, TChild>(this TParent parent, TChild child, TParent childParent)
		{
			if (!object.ReferenceEquals(parent, childParent))
			{
				var mess = string.Format("The specified {0} object was initialized with a different {1} instance from the current instance.", typeof(TChild), typeof(TParent));
				throw new InvalidOperationException(mess);
			}
			return child;
		}
		/// <summary>
		/// Each overload supplies the child's own recorded owner, such as layer.Commander or
		/// stage.GameState, as childParent.
		/// </summary>
		public static Layer2D ParentMismatch(CommandUser commander, Layer2D layer)
			=> ParentMismatch<CommandUser, Layer2D>(commander, layer, layer.Commander);
		public static GameState ParentMismatch(ZenroRoGame game, GameState gameState)
			=> ParentMismatch<ZenroRoGame, GameState>(game, gameState, gameState.Game);
		public static LoadingScreen ParentMismatch(ZenroRoGame game, LoadingScreen loadingScreen)
			=> ParentMismatch<ZenroRoGame, LoadingScreen>(game, loadingScreen, loadingScreen.Game);
		public static Stage ParentMismatch(GameState gameState, Stage stage)
			=> ParentMismatch<GameState, Stage>(gameState, stage, stage.GameState);
		public static Menu ParentMismatch(GameState gameState, Menu menu)
			=> ParentMismatch<GameState, Menu>(gameState, menu, menu.GameState);

		public static void GameMismatch(IGameElement el1, string param1, IGameElement el2, string param2)
		{
			// The thrown exception names param2 as the offending argument.
			if (el1.Game != el2.Game)
				throw new ArgumentException(string.Format("{0} and {1} were not initialized with the same DalmeDex.ZenroRoGame instance.", param1, param2), param2);
		}
	}
}
