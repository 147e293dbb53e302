using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class EngineCoreTests
{
	static readonly List<string> log = new List<string>();

	class CoreRecorder : MonoBehaviour
	{
		public GameObject child, other;
		void Awake() { log.Add(name + " Awake"); }
		void OnEnable() { log.Add(name + " OnEnable"); }
		void Start() { log.Add(name + " Start"); }
		void Update() { log.Add(name + " Update"); }
		void LateUpdate() { log.Add(name + " LateUpdate"); }
		void OnDisable() { log.Add(name + " OnDisable"); }
		void OnDestroy() { log.Add(name + " OnDestroy"); }
		void Hit(int points) { log.Add(name + " Hit " + points); }
		void OnMouseDown() { log.Add(name + " OnMouseDown"); }
		void OnMouseUp() { log.Add(name + " OnMouseUp"); }
		void OnMouseExit() { log.Add(name + " OnMouseExit"); }

		IEnumerator Wait(float seconds)
		{
			log.Add("waiting");
			yield return StartCoroutine(Inner());
			yield return new WaitForSeconds(seconds);
			log.Add("waited " + Time.time.ToString("0.0"));
		}
		IEnumerator Inner() { yield return null; log.Add("inner"); }
	}

	static CoreRecorder Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<CoreRecorder>();
	}

	[Fact]
	public void ScriptsGetTheirMessagesInUnityOrderAndDestroyWaitsForTheEndOfTheFrame()
	{
		Driver.Reset();
		log.Clear();
		CoreRecorder a = Make("a");
		Assert.Equal(new[] { "a Awake", "a OnEnable" }, log);
		Driver.Step();
		Assert.Equal(new[] { "a Awake", "a OnEnable", "a Start", "a Update", "a LateUpdate" }, log);

		log.Clear();
		a.enabled = false;
		Driver.Step();
		a.enabled = true;
		Object.Destroy(a.gameObject);
		Assert.True(a != null && a.gameObject != null);
		Driver.Step();
		Assert.Equal(new[] { "a OnDisable", "a OnEnable", "a Update", "a LateUpdate", "a OnDisable", "a OnDestroy" }, log);
		Assert.True(a == null && !a);
		Assert.Null(GameObject.Find("a"));
	}

	[Fact]
	public void CoroutinesWaitForNestedRoutinesAndGameTime()
	{
		Driver.Reset();
		log.Clear();
		CoreRecorder r = Make("r");
		r.StartCoroutine("Wait", 0.5f);
		Assert.Equal("waiting", log[2]);
		Driver.Run(3, 0.25f);
		Assert.Contains("inner", log);
		Assert.DoesNotContain(log, s => s.StartsWith("waited"));
		Driver.Step(0.25f);
		Assert.Contains("waited 1.0", log);

		r.StartCoroutine("Wait", 0.5f);
		r.StopCoroutine("Wait");
		log.Clear();
		Driver.Run(20, 0.25f);
		Assert.Contains("inner", log);
		Assert.DoesNotContain(log, s => s.StartsWith("waited"));
	}

	[Fact]
	public void InstantiateCopiesTheTreeAndPointsInnerReferencesAtTheCopies()
	{
		Driver.Reset();
		CoreRecorder outside = Make("outside");
		CoreRecorder root = Make("root");
		root.transform.position = new Vector3(1, 2, 3);
		root.child = Make("kid", root.transform).gameObject;
		root.other = outside.gameObject;
		log.Clear();

		CoreRecorder copy = (CoreRecorder)Object.Instantiate(root, new Vector3(5, 0, 0), Quaternion.identity);
		Assert.Equal("root(Clone)", copy.name);
		Assert.Same(copy.transform.Find("kid").gameObject, copy.child);
		Assert.NotSame(root.child, copy.child);
		Assert.Same(outside.gameObject, copy.other);
		Assert.Equal(new Vector3(4, -2, -3), copy.child.transform.position);
		Assert.Equal(new[] { "root(Clone) Awake", "root(Clone) OnEnable", "kid Awake", "kid OnEnable" }, log);
	}

	[Fact]
	public void MessagesReachTheObjectItsChildrenOrItsParents()
	{
		Driver.Reset();
		CoreRecorder top = Make("top");
		CoreRecorder kid = Make("kid", top.transform);
		log.Clear();
		top.SendMessage("Hit", 1);
		top.BroadcastMessage("Hit", 2);
		kid.SendMessageUpwards("Hit", 3);
		kid.SendMessage("Missing", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(new[] { "top Hit 1", "top Hit 2", "kid Hit 2", "kid Hit 3", "top Hit 3" }, log);
	}

	[Fact]
	public void LoadLevelKeepsOnlyDontDestroyOnLoadObjectsThenCallsTheLoader()
	{
		Driver.Reset();
		CoreRecorder kept = Make("kept");
		Object.DontDestroyOnLoad(kept.gameObject);
		CoreRecorder gone = Make("gone");
		string loaded = null;
		Driver.SceneLoader = name => { loaded = name; new GameObject("scene object"); };
		Application.LoadLevel("Map");
		Assert.True(gone != null);
		Driver.Step();
		Assert.Equal("Map", loaded);
		Assert.Equal("Map", Application.loadedLevelName);
		Assert.True(kept != null && gone == null);
		Assert.NotNull(GameObject.Find("scene object"));
	}

	[Fact]
	public void ResourcesBuildsAPrefabFromItsLayout()
	{
		Driver.Reset();
		string dir = Path.Combine(System.AppContext.BaseDirectory, "Resources", "EngineCoreTests");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "popup.prefab"), "# test layout\npopup: CoreRecorder(child=panel/button)\n  panel:\n    button: BoxCollider TextMesh(text=\"Buy now\")\n");
		GameObject prefab = (GameObject)Resources.Load("EngineCoreTests/popup");
		Directory.Delete(dir, true);
		log.Clear();
		Assert.Null(GameObject.Find("popup"));
		GameObject popup = (GameObject)Object.Instantiate(prefab);
		Assert.Equal("button", popup.GetComponent<CoreRecorder>().child.name);
		Assert.Same(popup.transform.Find("panel/button").gameObject, popup.GetComponent<CoreRecorder>().child);
		Assert.Equal("Buy now", popup.GetComponentInChildren<TextMesh>().text);
		Assert.NotNull(popup.transform.Find("panel/button").collider);
		Assert.Equal(new[] { "popup(Clone) Awake", "popup(Clone) OnEnable" }, log);
		Assert.Equal("-stone", ((Material)Resources.Load("Bubbles/Materials/-stone")).name);
	}

	[Fact]
	public void ATapSendsMouseMessagesToTheColliderUnderIt()
	{
		Driver.Reset();
		GameObject cam = new GameObject("camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.GetComponent<Camera>().orthographic = true;
		cam.transform.position = new Vector3(0, 0, -10);
		CoreRecorder button = Make("button");
		button.gameObject.AddComponent<BoxCollider>();
		log.Clear();
		Driver.Tap(new Vector2(Screen.width / 2, Screen.height / 2));
		Driver.Tap(new Vector2(10, 10));
		Assert.Equal(new[] { "button OnMouseDown", "button OnMouseUp", "button OnMouseExit" }, log.FindAll(s => s.Contains("Mouse")));
	}
}
