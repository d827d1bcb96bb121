/*
 * A replay node: a stepped game element with an Identifier and a NodeKey.
 */
using DalmeDex.Foundation;

namespace DalmeDex.Replay
{
	public interface IReplayNode :
		IGameElement,
		IStep
	{
		int Identifier { get; }
		
		NodeKey Key { get; }
	}
}
