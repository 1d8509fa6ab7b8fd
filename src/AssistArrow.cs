/*
 * Singleton behaviour that places an aiming arrow each frame: Update stretches it along x by the
 * length, turns it by angle plus 180 degrees and sets it at position on the table surface.
 * SetLenght hides it at lengths up to 0.05, and SetActive changes the object only when the value
 * changes.
 */
using UnityEngine;
using GameVars;

public class AssistArrow : Singleton<AssistArrow>
{
    public Vector3 position;
    public float angle;

    float lenght;
    bool isActive = false;

    void Start()
    {
        position = Vector3.zero;
    }

    void Update()
    {
        gameObject.transform.localScale = new Vector3(lenght, 0.1f , 0.15f);
        gameObject.transform.rotation = Quaternion.Euler(0, angle + 180, 0);
        gameObject.transform.position = new Vector3(position.x, Constants.Table.tableSurface, position.z);
    }

    public void SetLenght(float value)
    {
        this.lenght = value;
        this.SetActive((value > 0.05f));
    }

    public void SetActive(bool value)
    {
        if (value != this.isActive)
        {
            gameObject.SetActive(value);
            this.isActive = value;
        }
    }

    public bool IsVisible()
    {
        return this.lenght > 0.05f;
    }
}
