/*
 * Each tap builds a gift payload, a table with gift "shock" and quantity 1 nested under the key
 * "data". It sends the payload as a Facebook request to a fixed recipient list, through a
 * FacebookSendRequest component added to this object. Every tap adds another such component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SendGiftTest : MonoBehaviour
{
    void Awake()
    {
        Tap tapComponent = gameObject.GetComponent<Tap>();
        tapComponent.onTap += tap;
    }

    private void tap()
    {
        System.Collections.Hashtable giftValue = new System.Collections.Hashtable();
        giftValue["gift"] = "shock";
        giftValue["qty"] = 1;
        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data["data"] = giftValue;
        FacebookSendRequest m = gameObject.AddComponent<FacebookSendRequest>();
        m.title = "Test it";
        m.message = "Do u like it?";
        m.to = new List<string> {"100000000000001", "100000000000002", "100000003"};
        m.data = data;
        // Logs only the first recipient.
        print("Request: " + m.to[0]);
        m.Send();
    }
}
