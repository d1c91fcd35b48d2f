/*
 * Symbol subtype that carries a base mesh filter and mesh renderer, assigned from outside.
 */
using UnityEngine;

public class FortuneFrenzySymbol : Symbol
{
    public MeshFilter m_BaseMeshHolder;
    public MeshRenderer m_BaseMeshRenderer;    
}
