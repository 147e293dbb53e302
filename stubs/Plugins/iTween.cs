// Stands in for the iTween plug-in: MoveTo, MoveBy, ScaleTo, FadeTo and FadeFrom tween over frames (a component on the target, driven by Update) and send oncomplete to oncompletetarget with oncompleteparams.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private string _type;
	private Hashtable _args;
	private float _time;
	private float _elapsed;
	private bool _started;
	private Vector3 _from;
	private Vector3 _to;
	private Renderer[] _renderers;
	private float[] _fromAlpha;
	private float[] _toAlpha;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		// An odd trailing argument is silently dropped here, whereas iTween logs an error and
		// returns null for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		launch(target, "move", "to", args);
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		launch(target, "move", "by", args);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		launch(target, "move", "by", Hash("amount", amount, "time", time));
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		launch(target, "scale", "to", Hash("scale", scale, "time", time));
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		launch(target, "fade", "to", args);
	}

	public static void FadeFrom(GameObject target, float alpha, float time)
	{
		launch(target, "fade", "from", Hash("alpha", alpha, "time", time));
	}

	private static void launch(GameObject target, string type, string method, Hashtable args)
	{
		// a newer tween of a kind takes over from the older one on the same object
		foreach (iTween older in target.GetComponents<iTween>())
		{
			if (older._type.StartsWith(type))
			{
				older.enabled = false;
				Destroy(older);
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween._type = type + method;
		tween._args = args;
		// Only time is read here; a delay key is ignored in this stub, unlike iTween, which waits
		// that long before starting.
		tween._time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
	}

	private void Update()
	{
		if (!_started)
		{
			begin();
			_started = true;
		}

		_elapsed += Time.deltaTime;
		// Progress is linear and any easetype key is ignored, unlike iTween, which eases with
		// easeOutExpo by default.
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		apply(t);

		if (t >= 1f)
		{
			enabled = false;
			Destroy(this);
			complete();
		}
	}

	private void begin()
	{
		if (_type == "moveto")
		{
			_from = transform.position;
			_to = xyzArgs(_from);
		}
		else if (_type == "moveby")
		{
			_from = transform.position;
			_to = _from + transform.rotation * (_args["amount"] is Vector3 ? (Vector3)_args["amount"] : xyzArgs(Vector3.zero));
		}
		else if (_type == "scaleto")
		{
			_from = transform.localScale;
			_to = (Vector3)_args["scale"];
		}
		else
		{
			float alpha = Convert.ToSingle(_args["alpha"]);
			_renderers = GetComponentsInChildren<Renderer>();
			_fromAlpha = new float[_renderers.Length];
			_toAlpha = new float[_renderers.Length];
			for (int i = 0; i < _renderers.Length; i++)
			{
				float current = _renderers[i].material.color.a;
				_fromAlpha[i] = _type == "fadefrom" ? alpha : current;
				_toAlpha[i] = _type == "fadefrom" ? current : alpha;
			}
		}
	}

	// the x, y, z keys over the given vector
	private Vector3 xyzArgs(Vector3 given)
	{
		Vector3 result = given;
		if (_args.Contains("x")) result.x = Convert.ToSingle(_args["x"]);
		if (_args.Contains("y")) result.y = Convert.ToSingle(_args["y"]);
		if (_args.Contains("z")) result.z = Convert.ToSingle(_args["z"]);
		return result;
	}

	private void apply(float t)
	{
		if (_renderers != null)
		{
			for (int i = 0; i < _renderers.Length; i++)
			{
				if (_renderers[i] != null)
				{
					Color color = _renderers[i].material.color;
					color.a = Mathf.Lerp(_fromAlpha[i], _toAlpha[i], t);
					_renderers[i].material.color = color;
				}
			}
		}
		else if (_type == "scaleto")
		{
			transform.localScale = Vector3.Lerp(_from, _to, t);
		}
		else
		{
			transform.position = Vector3.Lerp(_from, _to, t);
		}
	}

	private void complete()
	{
		string message = _args["oncomplete"] as string;
		if (message == null)
		{
			return;
		}

		GameObject target = _args.Contains("oncompletetarget") ? _args["oncompletetarget"] as GameObject : gameObject;
		if (target == null)
		{
			return;
		}
		if (_args.Contains("oncompleteparams"))
		{
			target.SendMessage(message, _args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
