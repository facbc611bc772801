using UnityEngine;

public class HoverpadHandler : MonoBehaviour
{
    public delegate void EnteredInventorHQHandler();
    public EnteredInventorHQHandler HandleEnteredInventorHQ;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ExitEnteredInventorHQAnimation()
    {
        // The delegate is null when nothing has subscribed.
        if (HandleEnteredInventorHQ != null)
            HandleEnteredInventorHQ();
    }
}
