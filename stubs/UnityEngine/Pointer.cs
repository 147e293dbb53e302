// Part of the engine stand-in for Unity: OnMouseDown / OnMouseUp / OnMouseExit on the collider under the pointer, found by a
// ray from the cameras (the highest depth first); a touch counts as the mouse and leaves when lifted. Not Unity's code.
namespace UnityEngine
{
	internal static class Pointer
	{
		static Collider _pressed, _over;
		static Vector3 _last;

		internal static void Events()
		{
			bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
			if (!down && !up && Input.mousePosition == _last) return;
			_last = Input.mousePosition;
			Collider hit = up && Input.mouseFromTouch ? null : Under(Input.mousePosition);
			if (!up) Leave(hit);
			if (down)
			{
				_pressed = hit;
				Send(hit, "OnMouseDown");
			}
			if (up)
			{
				Collider pressed = _pressed;
				_pressed = null;
				Send(pressed, "OnMouseUp");
				Leave(hit);
			}
		}

		static void Leave(Collider hit)
		{
			if (_over == hit) return;
			Send(_over, "OnMouseExit");
			_over = hit;
		}

		static void Send(Collider c, string message)
		{
			if (c != null) c.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}

		static Collider Under(Vector3 screenPos)
		{
			Camera[] cameras = Camera.allCameras;
			for (int i = 0; i < cameras.Length; i++)
			{
				RaycastHit hit;
				if (Physics.Raycast(cameras[i].ScreenPointToRay(screenPos), out hit)) return hit.collider;
			}
			return null;
		}

		internal static void Reset()
		{
			_pressed = _over = null;
			_last = Vector3.zero;
		}
	}
}
