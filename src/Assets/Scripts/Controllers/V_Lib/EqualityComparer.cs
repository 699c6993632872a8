/// <summary>
/// Holds two value-type components set through the constructor, with a nested comparer for
/// Pair&lt;int,int&gt; that matches both components and hashes by XOR, so (1,2) and (2,1) hash
/// alike.
/// </summary>
public class Pair<T1, T2>
		 where T1 : struct
		 where T2 : struct
{
	 public Pair() { }
	 public Pair(T1 value1, T2 value2)
	 {
		  Value1 = value1;
		  Value2 = value2;
	 }

	 public T1 Value1 { get; private set; }
	 public T2 Value2 { get; private set; }


	 public class EqualityComparer : System.Collections.Generic.IEqualityComparer<Pair<int, int>>
	 {
		  public bool Equals(Pair<int, int> x, Pair<int, int> y)
		  {
				return (x.Value1.Equals(y.Value1) && x.Value2.Equals(y.Value2));
		  }

		  public int GetHashCode(Pair<int, int> obj)
		  {
				return obj.Value1.GetHashCode() ^ obj.Value2.GetHashCode();
		  }
	 }
}
