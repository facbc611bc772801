/*
 * Drives a BootleController on the same object through a painting session. StartPainting stores
 * the current position, sets speed and giggle intervals, starts giggling, and keeps it moving with
 * a random value from 350 to 499 plus fixed arguments. StopPainting halts both and sends it back
 * to the stored position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PainterBootleController : MonoBehaviour
{
    BootleController _bootleController;
    Vector3 _startPos;

    void Awake()
    {
        _bootleController = GetComponent<BootleController>();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void StartPainting()
    {
        _startPos = _bootleController.gameObject.transform.position;
        _bootleController.speed = 1200.0f;
        _bootleController.MinGiggleInterval = 1.0f;
        _bootleController.MaxGiggleInterval = 2.0f;
        _bootleController.StartGiggling();
        _bootleController.KeepMoving(Random.Range(350, 500), -837, 586, 236, -484);
    }

    public void StopPainting()
    {
        _bootleController.StopMoving();
        _bootleController.StopGiggling();
        StartCoroutine(MoveBackToStart());
    }

    IEnumerator MoveBackToStart()
    {
        // The move back is issued one frame after StopMoving rather than within the same call.
        yield return null;
        _bootleController.Move(_startPos);
    }
}
