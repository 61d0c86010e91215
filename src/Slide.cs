using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One slide of a pack: the paths a customer rides along, and the dust shown when it opens.
/// </summary>
public class Slide : MonoBehaviour
{
    [SerializeField] private List<Transform> entrancePath;
    [SerializeField] private List<Transform> slidePath;
    [SerializeField] private List<Transform> swimmingPath;
    [SerializeField] private Transform exit;
    [SerializeField] private ParticleSystem dust;

    public void SendCustomerDownTheSlide(Customer customer, float speed)
    {
        customer.ActivateAgent(false);
        customer.Slide(entrancePath, slidePath, swimmingPath, exit.position, speed);
    }

    public void PlayParticleEffect()
    {
        dust.Play();
    }
}
