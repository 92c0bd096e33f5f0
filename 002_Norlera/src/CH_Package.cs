/*
 * Runs a pooled mystery box that breaks after a set number of taps. Each tap plays a sound and
 * advances the sprite frame on the icon, incoming indicator and shadow; the final tap plays
 * box-part particles, spawns ContentType with an upward velocity and returns the box to the pool.
 * Awake wires physics, tapping, a shadow under Layer02 and the incoming indicator once; OnEnable
 * resets the tap count and frame each time the pool reuses the box. Entering a kill trigger always
 * returns the box to the pool, with a sound on a fan.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(CH_PooledRigidbody))]
public class CH_Package : MonoBehaviour
{
    [HideInInspector]
    public SpawnType ContentType;
    /// <summary>
    /// With the defaults the frames run "CH_MysteryBox_01" on enable, "…02" after the first tap,
    /// "…03" after the second, and the third tap breaks the box.
    /// </summary>
    public int TapsToBreak = 3;
    public float UpVelocity = 4;
    public string SpritePrefix = "CH_MysteryBox_0";
    public CH_PowerupChanceEntry[] ChanceEntries;

    private CH_Shadow m_Shadow;
    private CH_Incoming m_Incoming;
    private PoolComponent m_PoolComponent;
    private CH_PooledRigidbody m_PooledRigidbody;
    private CH_Tappable m_Tappable;
    private UIFilledSprite m_SprtIcon;
    private int m_TapsReceived;

    private void Awake()
    {
        m_SprtIcon = transform.Find("Grp").Find("SprtIcon").GetComponent<UIFilledSprite>();
        m_PoolComponent = GetComponent<PoolComponent>();
        m_PooledRigidbody = GetComponent<CH_PooledRigidbody>();
        m_PooledRigidbody.RBType = CH_PooledRigidbody.Type.Package;
        m_PooledRigidbody.OnKillTriggerEnterEvent += OnKillTriggerEnter;
        m_Tappable = GetComponentInChildren<CH_Tappable>();
        m_Tappable.enabled = false;

        GameObject shadowObj = new GameObject();
        shadowObj.name = this.name + "_SHADOW";
        shadowObj.transform.parent = CH_PoolManager.Instance.Layer02;
        m_Shadow = shadowObj.AddComponent<CH_Shadow>();
        m_Shadow.SetSprite(m_SprtIcon.transform.parent, m_SprtIcon.transform.parent.parent);
        m_Shadow.enabled = false;

        UISprite sprtIncomingBg = transform.FindChild("SprtIncomingBg").GetComponent<UISprite>();
        m_Incoming = gameObject.AddComponent<CH_Incoming>();
        m_Incoming.Initialize(m_SprtIcon.transform.parent,
                              sprtIncomingBg,
                              m_SprtIcon.transform.parent.parent);

        m_PooledRigidbody.UpdateColliders();

        // Subscribed once here and never removed; OnEnable and OnDisable only toggle the tappable
        // component.
        m_Tappable.TapEvent += TapHandler;
    }
    private void OnEnable()
    {
        m_TapsReceived = 0;
        m_SprtIcon.enabled = true;
        m_Shadow.enabled = true;
        m_Tappable.enabled = true;
        m_Incoming.enabled = true;

        SetSpriteName(SpritePrefix + "1");
    }
    private void OnDisable()
    {
        m_SprtIcon.enabled = false;
        m_Shadow.enabled = false;
        m_Tappable.enabled = false;
        m_Incoming.enabled = false;
    }

    private void Start()
    {
    }

    private void SetSpriteName(string name)
    {
        m_SprtIcon.spriteName = name;
        m_Incoming.SprtIcon.spriteName = name;
        m_Shadow.SprtShadow.spriteName = name;
    }

    private void OnKillTriggerEnter(GameObject go)
    {
        if (go.tag == "CH_Fan")
        {
            CH_AudioManager.Instance.FanHit.AS.Play();
        }
        m_PoolComponent.Ditch();
    }

    private void TapHandler()
    {
        PackageHit();
    }

    /// <summary>
    /// Public, so hits can be applied without a tap as well.
    /// </summary>
    public void PackageHit()
    {
        m_TapsReceived++;
        CH_AudioManager.Instance.BoxTapped.AS.Play();
        // Uses >=, so any hit at or past the threshold breaks the box.
        if (m_TapsReceived >= TapsToBreak)
        {
            // The break effect comes from the pool and is placed at the box's world position.
            GameObject o = CH_PoolManager.Instance.Fetch(CH_PoolManager.CH_PoolElement.BoxParts);
            o.transform.position = transform.position;
            o.GetComponent<ParticleSystem>().Play();

            // Spawns the content at the box's local position with UpVelocity straight up.
            CH_Spawner.Instance.Spawn(ContentType, transform.localPosition, Vector3.up * UpVelocity, false);
            m_PoolComponent.Ditch();
        }
        else
        {
            SetSpriteName(SpritePrefix + (m_TapsReceived + 1));
        }
    }
}
