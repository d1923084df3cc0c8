/*
 * Makes a chest invisible and inert while keeping it standing. Apply zeroes the scale, through the
 * network view when it is valid and otherwise locally. It disables every collider and renderer,
 * inactive children included, and sets the wear and container flags. HoldFullSupport sets a
 * WearNTear's support to its maximum through reflected members.
 */
namespace Mitenor.MultiTargetBallista.ValheimData
{
  internal static class HiddenChestAppearance
  {
    internal static void Apply(UnityEngine.GameObject chest)
    {
      if (!chest)
        return;
      ZNetView view = chest.GetComponent<ZNetView>();
      if (view != null && view.IsValid())
        view.SetLocalScale(UnityEngine.Vector3.zero);
      else
        chest.transform.localScale = UnityEngine.Vector3.zero;
      foreach (UnityEngine.Collider collider in chest.GetComponentsInChildren<UnityEngine.Collider>(true))
        collider.enabled = false;
      foreach (UnityEngine.Renderer renderer in chest.GetComponentsInChildren<UnityEngine.Renderer>(true))
        renderer.enabled = false;
      WearNTear wear = chest.GetComponent<WearNTear>();
      if (wear != null)
      {
        wear.m_noSupportWear = false;
        wear.m_noRoofWear = false;
        wear.m_ashDamageImmune = true;
        wear.m_snowDamageImmune = true;
        wear.m_burnable = false;
      }
      Container container = chest.GetComponent<Container>();
      if (container != null)
        container.m_autoDestroyEmpty = false;
    }
    internal static void HoldFullSupport(WearNTear wear)
    {
      // Does nothing when either reflected member could not be resolved.
      if (ValheimMembers.GetMaxSupport == null || ValheimMembers.Support == null)
        return;
      float maxSupport = (float)ValheimMembers.GetMaxSupport.Invoke(wear, null);
      ValheimMembers.Support.SetValue(wear, maxSupport);
    }
  }
}
