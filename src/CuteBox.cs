using UnityEngine;

/// <summary>
/// A numbered cube. Two cubes with the same number that touch merge: the newer one (the higher ID)
/// is destroyed and the other takes the next number.
/// </summary>
public class CuteBox : MonoBehaviour
{
    public int ID;
    public int Num; // 方块的值，Textures[Num] 是它的贴图

    public void SetNum(int n)
    {
        this.Num = n;
        GetComponent<Renderer>().material.mainTexture = GameManager.GetInstance().Textures[n];
    }

    public void Jump(Vector3 force)
    {
        GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);
    }

    void OnCollisionEnter(Collision collision)
    {
        CuteBox other = collision.gameObject.GetComponent<CuteBox>();
        // Both cubes get this call; only the newer one acts, so the pair merges once.
        if (other != null && other.Num == this.Num && this.ID > other.ID)
        {
            Destroy(gameObject);
            other.SetNum(this.Num + 1);
            GameManager.GetInstance().Merged(other.Num);
        }
    }
}
