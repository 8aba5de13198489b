/*
 * Holds pickups set through its public fields (a jetpack, a zoom count, bombs, a hoverboard) and
 * hands them out through the Try methods. OnEnable empties every slot and hides every icon, so
 * contents must be assigned after enabling. When a pickup runs out, the block switches to the
 * controller's immobile material and shows that pickup's looping icon, which needs
 * SetCentralController to have been called first.
 */
using UnityEngine;
using System.Collections;

public class QuestionBlock : MonoBehaviour
{
    public bool hasJetpack = false;
    public int zooms = 0;
    public int bombs = 0;
    public bool hasHoverboard = false;
    CentralController cc;
    Transform trans;
    GameObject questionMark;
    TextMesh textMesh;
    GameObject jetpack;
    GameObject bomb;
    GameObject miniStar;
    GameObject hoverboard;
    
    public virtual void SetCentralController(CentralController cc)
    {
        this.cc = cc;
        // Uses trans, which is only set in OnEnable, so this must follow enabling.
        trans.renderer.material = this.cc.blockMaterial;
    }
    
    public virtual void OnEnable()
    {
        trans = transform;
        questionMark = trans.Find("Text").gameObject;
        textMesh = (TextMesh)trans.GetComponentInChildren(typeof(TextMesh));
        jetpack = trans.Find("Jetpack").gameObject;
        bomb = trans.Find("Bomb").gameObject;
        miniStar = trans.Find("Mini Star").gameObject;
        hoverboard = trans.Find("Hoverboard").gameObject;
        // On first enable cc may still be unset; SetCentralController applies the material later.
        if (cc != null)
            trans.renderer.material = cc.blockMaterial;
        jetpack.active = false;
        bomb.active = false;
        miniStar.active = false;
        hoverboard.active = false;
        hasJetpack = false;
        zooms = 0;
        bombs = 0;
        hasHoverboard = false;
    }
    
    public virtual bool TryGetJetpack()
    {
        if (hasJetpack)
        {
            hasJetpack = false;
            OnBlockUsedUp(jetpack);
            return true;
        }
        return false;
    }

    public virtual int TryGetZooms()
    {
        if (zooms > 0)
        {
            // All zooms are taken in one call: a block holding 3 returns 3 and is then used up.
            int z = zooms;
            zooms = 0;
            OnBlockUsedUp(miniStar);
            return z;
        }
        return 0;
    }

    public virtual bool TryGetBomb()
    {
        if (bombs > 0)
        {
            // Bombs go one per call: with 2 bombs, two calls return true, and only the second
            // shows the used-up icon.
            --bombs;
            if (bombs == 0)
                OnBlockUsedUp(bomb);
            return true;
        }
        return false;
    }

    public virtual bool TryGetHoverboard()
    {
        if (hasHoverboard)
        {
            hasHoverboard = false;
            OnBlockUsedUp(hoverboard);
            return true;
        }
        return false;
    }

    private void OnBlockUsedUp(GameObject icon)
    {
        trans.renderer.material = cc.immobileBlockMaterial;
        questionMark.active = false;
        icon.active = true;
        icon.animation.wrapMode = WrapMode.Loop;
        icon.animation.Play();
    }
    
    public virtual IEnumerator ShowQuestionMark(bool show)
    {
        questionMark.active = show;
        if (show)
        {
            questionMark.animation.Play();
            questionMark.animation.Rewind();
            // The question mark animates for only 0.1 seconds before being stopped.
            yield return new WaitForSeconds(0.1f);
            questionMark.animation.Stop();
        }
    }
}
