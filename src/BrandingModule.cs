/*
 * ScriptableObject base whose virtual ApplyBrand does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class BrandingModule : ScriptableObject {

  public virtual void ApplyBrand()
  {

  }
}
