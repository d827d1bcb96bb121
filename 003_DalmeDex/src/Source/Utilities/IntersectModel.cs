namespace DalmeDex.Replay
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using System;
	using System.Diagnostics;
	using Dbg = System.Diagnostics.Debug;
	using DalmeDex.Foundation;

	/// <summary>
	/// Ordered by step, then by identifier; for example, [2:9] &lt; [3:1].
	/// </summary>
	public struct NodeKey : IComparable<NodeKey>, IEquatable<NodeKey>
	{
		public int Step;
		public int Identifier;
		
		public NodeKey(int step, int identifier)
		{
			Step = step;
			Identifier = identifier;
		}
		
		public NodeKey(IReplayNode node)
		{
			// A key can only be built from an existing node.
			if (node == null) throw new ArgumentNullException("node");
			Step = node.Step;
			Identifier = node.Identifier;
		}
		
		public int CompareTo(NodeKey other)
		{
			// compare steps first, then identifiers
			if (Step == other.Step) return Identifier.CompareTo(other.Identifier);
			else return Step.CompareTo(other.Step);
		}
		
		public static bool operator <(NodeKey n1, NodeKey n2)
		{
			return n1.CompareTo(n2) < 0;
		}
		
		public static bool operator >(NodeKey n1, NodeKey n2)
		{
			return n1.CompareTo(n2) > 0;
		}
		
		public static bool operator <=(NodeKey n1, NodeKey n2)
		{
			return n1.CompareTo(n2) <= 0;
		}
		
		public static bool operator >=(NodeKey n1, NodeKey n2)
		{
			return n1.CompareTo(n2) >= 0;
		}
		
		public override int GetHashCode()
		{
			// the hash codes need to be different, so it is OK with step values
			// being somewhat high and different (as identifiers for different
			// unit types can vary from step to step).
			
			return Step + Identifier;
		}
		
		public bool Equals(NodeKey other)
		{
			// Agrees with CompareTo returning 0.
			return Identifier == other.Identifier && Step == other.Step;
		}
		
		public override bool Equals(object obj)
		{
			if (obj is NodeKey) return Equals((NodeKey)obj);
			else return false;
		}
		
		public static bool operator ==(NodeKey b1, NodeKey b2)
		{
			return b1.Equals(b2);
		}
		
		public static bool operator !=(NodeKey b1, NodeKey b2)
		{
			return !b1.Equals(b2);
		}
		
		public override string ToString()
		{
			return string.Format("[{0}:{1}]", Step, Identifier);
		}
	}
}
