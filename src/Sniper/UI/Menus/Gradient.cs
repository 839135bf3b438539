/*
 * Tints a UI graphic's vertices along a gradient as a mesh effect. ModifyMesh first reads the
 * vertex stream to find the mesh's extent on the chosen axis. It then maps each vertex's position
 * on that axis to a gradient time, shifts it by Offset and samples EffectGradient there.
 * BlendColor mixes the sample into the vertex color according to BlendMode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sniper.UI.Menus
{
	public class Gradient : BaseMeshEffect
	{
		[SerializeField]
		private TypeGradient _gradientType;
		[SerializeField, Range(-1, 1)]
		private float _offset;
		[SerializeField]
		private Blend _blendMode = Blend.Multiply;
		[SerializeField]
		private UnityEngine.Gradient _effectGradient = new UnityEngine.Gradient
		{
			colorKeys = new GradientColorKey[]
			{
				new GradientColorKey(Color.black, 0),
				new GradientColorKey(Color.white, 1)
			}
		};

		public Blend BlendMode
		{
			get
			{
				return _blendMode;
			}

			set
			{
				_blendMode = value;
			}
		}

		public UnityEngine.Gradient EffectGradient
		{
			get
			{
				return _effectGradient;
			}

			set
			{
				_effectGradient = value;
			}
		}

		public TypeGradient GradientType
		{
			get
			{
				return _gradientType;
			}

			set
			{
				_gradientType = value;
			}
		}

		public float Offset
		{
			get
			{
				return _offset;
			}

			set
			{
				_offset = value;
			}
		}

		public override void ModifyMesh(VertexHelper helper)
		{
			// Inactive effects and empty meshes leave the mesh unchanged; the empty check also
			// keeps list[0] below from being read on an empty stream.
			if (!IsActive() || helper.currentVertCount == 0)
			{
				return;
			}
			List<UIVertex> list = new List<UIVertex>();
			// The stream is used only to measure the extent; colors are written back by vertex
			// index through PopulateUIVertex and SetUIVertex.
			helper.GetUIVertexStream(list);

            int count = list.Count;
            switch (GradientType)
            {
                case TypeGradient.Horizontal:
                    float left = list[0].position.x;
                    float right = list[0].position.x;
                    float x = 0;
                    // Both bounds start from the first vertex, so the scan covers the rest from
                    // the end down to index 1.
                    for (int i = count - 1; i >= 1; --i)
                    {
                        x = list[i].position.x;
                        if (x > right)
                        {
                            right = x;
                        }
                        else if (x < left)
                        {
                            left = x;
                        }
                    }
                    float width = 1 / (right - left);
                    UIVertex vertex =new UIVertex();
                    for (int i = 0; i < helper.currentVertCount; ++i)
                    {
                        helper.PopulateUIVertex(ref vertex, i);
                        // Example: left 0, right 200, vertex x 100 and Offset 0.25 give (100 - 0)
                        // * (1/200) - 0.25 = 0.25 as the gradient time.
                        vertex.color = BlendColor(vertex.color, EffectGradient.Evaluate((vertex.position.x - left) * width - Offset));
                        helper.SetUIVertex(vertex, i);
                    }
                    break;
                case TypeGradient.Vertical:
                    // top ends up holding the smallest y and bottom the largest, so time 0 falls
                    // at the lowest y value.
                    float top = list[0].position.y;
                    float bottom = list[0].position.y;
                    float y = 0;
                    for (int i = count - 1; i >= 1; --i)
                    {
                        y = list[i].position.y;
                        if (y > bottom)
                        {
                            bottom = y;
                        }
                        else if (y < top)
                        {
                            top = y;
                        }
                    }
                    float height = 1 / (bottom - top);
                    UIVertex vertex2 = new UIVertex();
                    for (int i = 0; i < helper.currentVertCount; ++i)
                    {
                        helper.PopulateUIVertex(ref vertex2, i);
                        vertex2.color = BlendColor(vertex2.color, EffectGradient.Evaluate((vertex2.position.y - top) * height - Offset));
                        helper.SetUIVertex(vertex2, i);
                    }
                    break;
            }
		}

		/// <summary>
		/// Add sums the channels, so results can pass 1; Multiply scales the vertex color, so a
		/// white vertex takes the sampled color exactly; any other mode replaces the vertex color
		/// with the sample.
		/// </summary>
		private Color BlendColor(Color colorA, Color colorB)
		{
			switch (BlendMode)
			{
			case Blend.Add:
				return colorA + colorB;
			case Blend.Multiply:
				return colorA * colorB;
			default:
				return colorB;
			}
		}

	}
}
