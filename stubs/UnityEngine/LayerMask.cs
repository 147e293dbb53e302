// Part of the engine stand-in for Unity (UnityEngine.LayerMask): a bit per layer, set in the editor.
namespace UnityEngine
{
	public struct LayerMask
	{
		int _mask;

		public int value { get { return _mask; } set { _mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask._mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m._mask = intVal; return m; }
	}
}
