/*
 * Serializable data holder pairing a UI atlas reference with three atlas name strings; it has no
 * behaviour of its own.
 */
using System;
using UnityEngine;





[Serializable]
public class AtlasEntry
{
#pragma warning disable 0414
    public UIAtlas          referenceAtlas;
    public string           sdAtlasName;
    public string           hdAtlasName;
    public string           shdAtlasName;

#pragma warning restore 0414
}
