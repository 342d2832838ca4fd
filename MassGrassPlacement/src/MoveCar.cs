/*
 * On start, picks one of thirteen assigned textures at random and sets it as the main texture of
 * this object's renderer material.
 */
using UnityEngine;

public class MoveCar : MonoBehaviour {

    /// <summary>
    /// Public, so the chosen number shows in the Inspector.
    /// </summary>
    public int vano;
    public Texture2D Texture01;
    public Texture2D Texture02;
    public Texture2D Texture03;
    public Texture2D Texture04;
    public Texture2D Texture05;
    public Texture2D Texture06;
    public Texture2D Texture07;
    public Texture2D Texture08;
    public Texture2D Texture09;
    public Texture2D Texture10;
    public Texture2D Texture11;
    public Texture2D Texture12;
    public Texture2D Texture13;
    public Texture2D tex; 
   
	void Start () 
	{
        // The int overload excludes the upper bound, so vano runs from 1 to 13 and every case can
        // be reached.
        vano = Random.Range(1, 14);
	
		switch(vano)
		{
			case 1:
                tex = Texture01;
				break;
			case 2:
                tex = Texture02;
				break;
			case 3:
                tex = Texture03;
				break;
			case 4:
                tex = Texture04;
				break;
            case 5:
                tex = Texture05;
                break;
            case 6:
                tex = Texture06;
                break;
            case 7:
                tex = Texture07;
                break;
            case 8:
                tex = Texture08;
                break;
            case 9:
                tex = Texture09;
                break;
            case 10:
                tex = Texture10;
                break;
            case 11:
                tex = Texture11;
                break;
            case 12:
                tex = Texture12;
                break;
            case 13:
                tex = Texture13;
                break;
		}

        // Renderer.material gives this object its own material instance, so other objects sharing
        // the material keep their texture; an unassigned slot sets a null texture.
        GetComponent<Renderer>().material.mainTexture = tex;

	}
}
