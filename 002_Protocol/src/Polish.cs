/// <summary>
/// Holds one polish entry's type, value and grade as settable ints, each -1 until assigned.
/// </summary>
public class Polish {
	private int _type = -1;
	private int _value = -1;
	private int _grade = -1;

	public Polish() { }

	public int Type {
		get {
			return _type;
		}
		set {
			_type = value;
		}
	}

	public int Value {
		get {
			return _value;
		}
		set {
			_value = value;
		}
	}

	public int Grade {
		get {
			return _grade;
		}
		set {
			_grade = value;
		}
	}
}
