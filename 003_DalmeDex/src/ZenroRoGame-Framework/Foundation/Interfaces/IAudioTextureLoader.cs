/*
 * Extends texture loading with an array of AudioLoader entries.
 */
namespace DalmeDex.Foundation
{
	public interface IAudioTextureLoader :
		ITextureLoader,
		IGameElement
	{	
	    AudioLoader[] SoundFileList {get;}
	}
}
