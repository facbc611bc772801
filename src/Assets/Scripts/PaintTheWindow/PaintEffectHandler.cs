/*
 * While another collider stays in this trigger, turns this object's position into paint edits on a
 * PaintHandler: the sponge type erases paint and the roller type adds it. The position is taken
 * relative to the paint handler object's position and truncated to ints.
 */
using UnityEngine;

public class PaintEffectHandler : MonoBehaviour
{
    public PaintHandler paintHandler;
    public enum PaintEffectType
    {
        Sponge,
        Roller
    }

    public PaintEffectType effectType;

    float _xOffset;
    float _yOffset;

    private void Awake()
    {
        // Offsets are read once in Awake, so they keep the painted object's position from that
        // moment.
        _xOffset = paintHandler.gameObject.transform.position.x;
        _yOffset = paintHandler.gameObject.transform.position.y;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (effectType == PaintEffectType.Sponge)
        {
            paintHandler.ClearPaint((int)(transform.position.x - _xOffset), (int)(transform.position.y - _yOffset));
        }
        else if (effectType == PaintEffectType.Roller)
        {
            paintHandler.ApplyPaint((int)(transform.position.x - _xOffset), (int)(transform.position.y - _yOffset));
        }
    }
}
