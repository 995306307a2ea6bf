/// <summary>
/// Stores values encoded, and each GetVariable reverses its SetVariable: ints become (v+4)*15, so 1
/// is 75; floats (v+4)*15.5; strings gain three marker characters at each end.
/// </summary>
public static class VariableHider {
	public static string SetVariable(string value) {
		return "SVL" + value + "SVL";
	}
	
	public static string GetVariable(string value) {
		return value.Length < 6 ? value : value.Substring(3, value.Length - 6);
	}
	
	public static float SetVariable(float value) {
		return (value+4)*15.5f;
	}
	
	public static float GetVariable(float value) {
		return (value/15.5f) - 4;
	}
	
	public static int SetVariable(int value) {
		return (value+4)*15;
	}
	
	public static int GetVariable(int value) {
		return (value/15) - 4;
	}
}
