/*
 * Gives value-based equality and hashing to the four XNA render state classes, so states built
 * separately with the same settings count as equal. Each state type has a static Equals and
 * GetHashCode pair that compares or sums its settings. The explicit IEqualityComparer members
 * forward to those statics, so one StateComparer value can key dictionaries or sets for any of the
 * four types. Equals accepts null arguments, while GetHashCode throws ArgumentNullException on
 * null.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;

namespace DalmeDex.Graphics
{
	#region StateComparer
	/// <summary>
	/// The struct has no fields, so a default instance works as the comparer for all four state
	/// types, e.g. new Dictionary&lt;BlendState, T&gt;(new StateComparer()).
	/// </summary>
	internal struct StateComparer :
	IEqualityComparer<BlendState>,
	IEqualityComparer<SamplerState>,
	IEqualityComparer<DepthStencilState>,
	IEqualityComparer<RasterizerState>
	{
		public static bool Equals(BlendState b1, BlendState b2)
		{
			// The same reference, including two nulls, is equal without reading any property.
			if (b1 == b2) return true;
			// Exactly one null makes the pair unequal; past this line both arguments are non-null.
			if ((b1 == null) ^ (b2 == null)) return false;
			
			// Compares every blend setting, including the blend factor and all four color write
			// channel masks.
			return
				b1.AlphaBlendFunction          ==  b2.AlphaBlendFunction
				&& b1.AlphaDestinationBlend    ==  b2.AlphaDestinationBlend
				&& b1.AlphaSourceBlend         ==  b2.AlphaSourceBlend
				&& b1.BlendFactor              ==  b2.BlendFactor
				&& b1.ColorBlendFunction       ==  b2.ColorBlendFunction
				&& b1.ColorDestinationBlend    ==  b2.ColorDestinationBlend
				&& b1.ColorSourceBlend         ==  b2.ColorSourceBlend
				                               
				&& b1.ColorWriteChannels       ==  b2.ColorWriteChannels
				&& b1.ColorWriteChannels1      ==  b2.ColorWriteChannels1
				&& b1.ColorWriteChannels2      ==  b2.ColorWriteChannels2
				&& b1.ColorWriteChannels3      ==  b2.ColorWriteChannels3;
		}
		/// <summary>
		/// Explicit members forward to the statics so the struct can be passed wherever an
		/// IEqualityComparer is expected.
		/// </summary>
		bool IEqualityComparer<BlendState>.Equals(BlendState x, BlendState y) { return Equals(x, y); }
		
		/// <summary>
		/// Sums the hashes of the same properties Equals compares, so equal states always get equal
		/// hashes; different states can still collide because addition ignores order.
		/// </summary>
		public static int GetHashCode(BlendState obj)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			return
				obj.AlphaBlendFunction.GetHashCode()
				+ obj.AlphaDestinationBlend.GetHashCode()
				+ obj.AlphaSourceBlend.GetHashCode()
				+ obj.BlendFactor.GetHashCode()
				+ obj.ColorBlendFunction.GetHashCode()
				+ obj.ColorDestinationBlend.GetHashCode()
				+ obj.ColorSourceBlend.GetHashCode()
				+ obj.ColorWriteChannels.GetHashCode()
				+ obj.ColorWriteChannels1.GetHashCode()
				+ obj.ColorWriteChannels2.GetHashCode()
				+ obj.ColorWriteChannels3.GetHashCode();
		}
		int IEqualityComparer<BlendState>.GetHashCode(BlendState obj) { return GetHashCode(obj); }
		
		public static bool Equals(SamplerState s1, SamplerState s2)
		{
			if (s1 == s2) return true;
			if ((s1 == null) ^ (s2 == null)) return false;
			
			// Sampler states match on addressing for all three axes, filter, anisotropy, maximum
			// mip level and mip bias.
			return
				s1.AddressU                    ==  s2.AddressU
				&& s1.AddressV                 ==  s2.AddressV
				&& s1.AddressW                 ==  s2.AddressW
				&& s1.Filter                   ==  s2.Filter
				&& s1.MaxAnisotropy            ==  s2.MaxAnisotropy
				&& s1.MaxMipLevel              ==  s2.MaxMipLevel
				&& s1.MipMapLevelOfDetailBias  ==  s2.MipMapLevelOfDetailBias;
		}
		bool IEqualityComparer<SamplerState>.Equals(SamplerState x, SamplerState y) { return Equals(x, y); }

		public static int GetHashCode(SamplerState obj)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			// Uses the same summing scheme as the blend hash, over the seven sampler properties
			// that Equals compares.
			return
				obj.AddressU.GetHashCode()
				+ obj.AddressV.GetHashCode()
				+ obj.AddressW.GetHashCode()
				+ obj.Filter.GetHashCode()
				+ obj.MaxAnisotropy.GetHashCode()
				+ obj.MaxMipLevel.GetHashCode()
				+ obj.MipMapLevelOfDetailBias.GetHashCode();
		}
		int IEqualityComparer<SamplerState>.GetHashCode(SamplerState obj)
		{
			return GetHashCode(obj);
		}
		
		public static bool Equals(DepthStencilState b1, DepthStencilState b2)
		{
			if (b1 == b2) return true;
			if ((b1 == null) ^ (b2 == null)) return false;
			
			// Besides the depth and stencil settings, the owning GraphicsDevice is compared with
			// ==, so otherwise identical states tied to different device objects are unequal.
			return
				b1.CounterClockwiseStencilDepthBufferFail   ==  b2.CounterClockwiseStencilDepthBufferFail
				&& b1.CounterClockwiseStencilFail           ==  b2.CounterClockwiseStencilFail
				&& b1.CounterClockwiseStencilFunction       ==  b2.CounterClockwiseStencilFunction
				&& b1.CounterClockwiseStencilPass           ==  b2.CounterClockwiseStencilPass
				&& b1.DepthBufferEnable                     ==  b2.DepthBufferEnable
				&& b1.DepthBufferFunction                   ==  b2.DepthBufferFunction
				&& b1.DepthBufferWriteEnable                ==  b2.DepthBufferWriteEnable
				&& b1.GraphicsDevice                        ==  b2.GraphicsDevice
				&& b1.ReferenceStencil                      ==  b2.ReferenceStencil
				&& b1.StencilDepthBufferFail                ==  b2.StencilDepthBufferFail
				&& b1.StencilEnable                         ==  b2.StencilEnable
				&& b1.StencilFail                           ==  b2.StencilFail
				&& b1.StencilFunction                       ==  b2.StencilFunction
				&& b1.StencilMask                           ==  b2.StencilMask
				&& b1.StencilPass                           ==  b2.StencilPass
				&& b1.StencilWriteMask                      ==  b2.StencilWriteMask
				&& b1.TwoSidedStencilMode                   ==  b2.TwoSidedStencilMode;
		}
		bool IEqualityComparer<DepthStencilState>.Equals(DepthStencilState x, DepthStencilState y) { return Equals(x, y); }
		
		public static int GetHashCode(DepthStencilState obj)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			// A null GraphicsDevice adds zero instead of throwing, which keeps this hash in step
			// with Equals.
			return    obj.CounterClockwiseStencilDepthBufferFail.GetHashCode()
					+ obj.CounterClockwiseStencilFail.GetHashCode()
					+ obj.CounterClockwiseStencilFunction.GetHashCode()
					+ obj.CounterClockwiseStencilPass.GetHashCode()
					+ obj.DepthBufferEnable.GetHashCode()
					+ obj.DepthBufferFunction.GetHashCode()
					+ obj.DepthBufferWriteEnable.GetHashCode()
					+ (obj.GraphicsDevice == null ? 0 : obj.GraphicsDevice.GetHashCode())
					+ obj.ReferenceStencil.GetHashCode()
					+ obj.StencilDepthBufferFail.GetHashCode()
					+ obj.StencilEnable.GetHashCode()
					+ obj.StencilFail.GetHashCode()
					+ obj.StencilFunction.GetHashCode()
					+ obj.StencilMask.GetHashCode()
					+ obj.StencilPass.GetHashCode()
					+ obj.StencilWriteMask.GetHashCode()
					+ obj.TwoSidedStencilMode.GetHashCode();
		}
		int IEqualityComparer<DepthStencilState>.GetHashCode(DepthStencilState obj)
		{
			return GetHashCode(obj);
		}
		
		public static bool Equals(RasterizerState b1, RasterizerState b2)
		{
			if (b1 == b2) return true;
			if ((b1 == null) ^ (b2 == null)) return false;
			
			// Rasterizer states also compare their GraphicsDevice, along with cull mode, fill
			// mode, both depth biases, multisampling and the scissor test.
			return
				b1.CullMode              ==  b2.CullMode
				&& b1.DepthBias          ==  b2.DepthBias
				&& b1.FillMode           ==  b2.FillMode
				&& b1.GraphicsDevice     ==  b2.GraphicsDevice
				&& b1.MultiSampleAntiAlias  ==  b2.MultiSampleAntiAlias
				&& b1.ScissorTestEnable  ==  b2.ScissorTestEnable
				&& b1.SlopeScaleDepthBias == b2.SlopeScaleDepthBias;
		}
		bool IEqualityComparer<RasterizerState>.Equals(RasterizerState x, RasterizerState y) { return Equals(x, y); }
		
		public static int GetHashCode(RasterizerState obj)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			// As in the depth-stencil hash, a null device contributes zero.
			return
				obj.CullMode.GetHashCode()
				+ obj.DepthBias.GetHashCode()
				+ obj.FillMode.GetHashCode()
				+ (obj.GraphicsDevice == null ? 0 : obj.GraphicsDevice.GetHashCode())
				+ obj.MultiSampleAntiAlias.GetHashCode()
				+ obj.ScissorTestEnable.GetHashCode()
				+ obj.SlopeScaleDepthBias.GetHashCode();
		}
		int IEqualityComparer<RasterizerState>.GetHashCode(RasterizerState obj)
		{
			return GetHashCode(obj);
		}
    } 
	#endregion
}
