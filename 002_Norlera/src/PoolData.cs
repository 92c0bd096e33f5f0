/*
 * Serializable pool for one PoolComponent prefab. Init must run before Fetch, because it creates
 * the stack and BasePoolSize deactivated instances under the given parent. Fetch pops and
 * activates an instance. Ditch, wired to each instance's DitchEvent, deactivates the instance and
 * returns it to the stack.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;





[Serializable]
public class PoolData
{
    public PoolComponent            PooledObject;

    public int                      BasePoolSize                = 1;

    /// <summary>
    /// Starts as an empty lambda so it can be raised without a null check; it fires after each new
    /// instance is pushed.
    /// </summary>
    public event Action<PoolComponent>
                                    PostInstantiateEvent        = ( PoolComponent pc ) => { return; };

    
    private Stack<PoolComponent>    m_Pool;
    private Transform               m_Parent;


    public void Init( Transform parent )
    {
        m_Parent = parent;
        m_Pool = new Stack<PoolComponent>( BasePoolSize );

        for( int i = 0; i < BasePoolSize; i++ ) {
            InstantiateComponent();
        }
    }


    private PoolComponent InstantiateComponent()
    {
        PoolComponent recipient = (PoolComponent)UnityEngine.Object.Instantiate( PooledObject );

        recipient.transform.parent = m_Parent;
        recipient.gameObject.name = "Pooled_" + PooledObject.name;

        recipient.DitchEvent += Ditch;
        recipient.Deactivate();
        m_Pool.Push( recipient );

        PostInstantiateEvent( recipient );

        return recipient;
    }


    public PoolComponent Fetch()
    {
        // With BasePoolSize 3, a fourth Fetch before any return creates one extra instance and
        // pops it at once, so the pool grows instead of failing.
        if( m_Pool.Count == 0 ) {
            InstantiateComponent();
        }

        PoolComponent recipient = m_Pool.Pop();
        recipient.Activate();

        return recipient;
    }


    public void Ditch( object sender )
    {
        PoolComponent subject = (PoolComponent)sender;
        // An instance already in the stack is ignored, so ditching an idle item twice pushes it
        // only once. If it is still active after Deactivate, the push waits two end-of-frames in a
        // coroutine run on the instance itself.
        if( m_Pool.Contains( subject ) == false ) {
            subject.Deactivate();
            if( subject.gameObject.activeSelf == true ) {
                subject.StartCoroutine( WaitAndPushCR( subject ) );
            } else {
                m_Pool.Push( subject );
            }
        }
    }


    private IEnumerator WaitAndPushCR( PoolComponent pc )
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        m_Pool.Push( pc );
    }


    public void DestroyItems()
    {
        // Only idle instances held in the stack are destroyed; fetched ones are left alive.
        foreach( PoolComponent pc in m_Pool ) {
            if( pc != null ) {
                UnityEngine.Object.Destroy( pc.gameObject );
            }
        }
    }


    public void ClearReferences()
    {
        DestroyItems();

        PostInstantiateEvent = null;

        Resources.UnloadUnusedAssets();
    }
}
