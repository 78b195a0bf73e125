/*
 * Six chart shapes with implicit values zero to five, in declared order.
 */
namespace GalveNo.CodeModel
{
	public enum ChartKind
	{
		BasicLine,
		BasicBar,
		Pie,
		Doughnut,
		Gauge,
		AngularGauge
	}
}
