/*
 * Immutable display settings for one chart series: metric, color, chart type and a power-of-ten
 * scale. The constructor clamps the exponent into -9..9 before deriving Scale. For example, an
 * exponent of 12 is stored as 9, giving Scale 1e9, and -3 gives 0.001.
 */
using System;
using System.Drawing;

namespace NDepend.Trend {
   public sealed class SerieSettings {
	  public SerieSettings(Metric metric, Color color, SerieChartType chartType, sbyte scaleExponent) {
		 this.m_Metric = metric;
		 this.m_Color = color;
		 this.m_ChartType = chartType;

		 // Out-of-range exponents are clamped, not rejected; no exception is thrown.
		 if (scaleExponent < MINIMUM_SCALE_EXPONENT)
			scaleExponent = MINIMUM_SCALE_EXPONENT;

		 if (MAXIMUM_SCALE_EXPONENT < scaleExponent)
			scaleExponent = MAXIMUM_SCALE_EXPONENT;

		 this.m_ScaleExponent = scaleExponent;
		 this.m_Scale = (float)Math.Pow(10d, scaleExponent); // not range checked because we check the range of 'scaleExponent'.
	  }

	  public const sbyte MINIMUM_SCALE_EXPONENT = -9;
	  public const sbyte MAXIMUM_SCALE_EXPONENT = 9;

	  private readonly Metric m_Metric;
	  public Metric Metric => m_Metric;

	  private readonly Color m_Color;
	  public Color Color => m_Color;

	  private readonly SerieChartType m_ChartType;
	  public SerieChartType ChartType => m_ChartType;

	  private readonly sbyte m_ScaleExponent;
	  public sbyte ScaleExponent => m_ScaleExponent;

	  private readonly float m_Scale;
	  public float Scale => m_Scale;
   }
}
