/*
 * Immutable pair of a date and a single float value, set only by an internal constructor.
 */
namespace NDepend.Trend {
   public struct DatedValue {
	  private readonly System.DateTime m_Date;
	  private readonly float m_Value;

	  internal DatedValue(System.DateTime date, float value) {
		 this.m_Date = date;
		 this.m_Value = value;
	  }

	  public System.DateTime Date => m_Date;

	  public float Value => m_Value;
   }
}
