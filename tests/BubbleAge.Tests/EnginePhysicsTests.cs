using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PhysicsHits : MonoBehaviour
{
	public List<string> log = new List<string>();
	void OnCollisionEnter(Collision collision) { log.Add("collision " + collision.gameObject.name); }
	void OnTriggerEnter(Collider other) { log.Add("trigger " + other.name); }
}

public class EnginePhysicsTests
{
	static T Make<T>(string name, Vector3 position, int layer = 0) where T : Collider
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.layer = layer;
		return go.AddComponent<T>();
	}

	[Fact]
	public void QueriesFindTheNearestLiveColliderOnTheMaskedLayers()
	{
		Driver.Reset();
		Make<SphereCollider>("near", new Vector3(2, 0, 0), 8).radius = 0.5f;
		BoxCollider wall = Make<BoxCollider>("wall", new Vector3(4, 0, 0), 9);
		wall.transform.localScale = new Vector3(2, 4, 1);		// 2 wide, so its face is at x = 3
		Make<SphereCollider>("hidden", new Vector3(3, 0, 0), 9).gameObject.SetActive(false);
		Make<SphereCollider>("off", new Vector3(2.5f, 0, 0), 9).enabled = false;
		Make<SphereCollider>("ignored", new Vector3(1, 0, 0), 2);

		RaycastHit hit;
		Ray ray = new Ray(Vector3.zero, Vector3.right);
		Assert.True(Physics.Raycast(ray, out hit));
		Assert.Equal("near", hit.collider.name);		// layer 2 is left out by default
		Assert.Equal(1.5f, hit.distance, 3);
		Assert.True(Physics.Raycast(ray, out hit, 10, 1 << 9));
		Assert.Equal("wall", hit.collider.name);
		Assert.Equal(3f, hit.point.x, 3);
		Assert.Equal(-1f, hit.normal.x, 3);
		Assert.False(Physics.Raycast(ray, 2.9f, 1 << 9));

		// a ball of radius 0.25 cast at the wall stops a radius short of it; the hit is on the wall's face
		Assert.True(Physics.SphereCast(new Vector3(0, 1.5f, 0), 0.25f, Vector3.right, out hit, Mathf.Infinity, 1 << 9));
		Assert.Equal(2.75f, hit.distance, 3);
		Assert.Equal(new Vector3(3, 1.5f, 0), hit.point);
		// turned 45 degrees about z, its face comes nearer, and its top no longer reaches y = 3.2
		wall.transform.rotation = Quaternion.Euler(0, 0, 45);
		Assert.True(Physics.Raycast(ray, out hit, 10, 1 << 9));
		Assert.Equal(4f - (float)System.Math.Sqrt(2), hit.distance, 3);
		Assert.False(Physics.SphereCast(new Ray(new Vector3(0, 3.2f, 0), Vector3.right), 0.25f, out hit, 10, 1 << 9));

		Collider[] found = Physics.OverlapSphere(new Vector3(1.5f, 0, 0), 0.6f);
		Assert.Equal(new[] { "near", "ignored" }, System.Array.ConvertAll(found, c => c.name));
		Assert.False(Physics.CheckSphere(new Vector3(1, 0, 0), 0.2f));	// only layer 2 is there
		Assert.True(Physics.CheckSphere(new Vector3(1, 0, 0), 0.6f));
	}

	[Fact]
	public void FallingBodyHitsTheFloorOnceAndPassesThroughATrigger()
	{
		Driver.Reset();
		BoxCollider floor = Make<BoxCollider>("floor", Vector3.zero);
		floor.size = new Vector3(10, 1, 10);
		PhysicsHits floorHits = floor.gameObject.AddComponent<PhysicsHits>();
		BoxCollider gate = Make<BoxCollider>("gate", new Vector3(0, 2, 0));
		gate.isTrigger = true;
		PhysicsHits gateHits = gate.gameObject.AddComponent<PhysicsHits>();

		SphereCollider ball = Make<SphereCollider>("ball", new Vector3(0, 4, 0));
		ball.radius = 0.2f;
		Rigidbody body = ball.gameObject.AddComponent<Rigidbody>();
		PhysicsHits ballHits = ball.gameObject.AddComponent<PhysicsHits>();

		Driver.Run(60);
		Assert.Equal(new[] { "trigger gate", "collision floor" }, ballHits.log.ToArray());
		Assert.Equal(new[] { "trigger ball" }, gateHits.log.ToArray());
		Assert.Equal(new[] { "collision ball" }, floorHits.log.ToArray());
		Assert.Equal(0.7f, ball.transform.position.y, 2);		// resting on the floor's top
		Assert.Equal(0f, body.velocity.y, 2);

		// a body that is kinematic does not fall
		body.isKinematic = true;
		ball.transform.position = new Vector3(0, 4, 0);
		Driver.Run(10);
		Assert.Equal(4f, ball.transform.position.y, 3);
	}
}
