/*
 * A game element that exposes an array of TextureLoader entries.
 */
namespace DalmeDex.Foundation
{
	public interface ITextureLoader : IGameElement
	{
	    TextureLoader[] Texture2DList {get;}
	}
}
