/*
 * Autenticate passes sign-in straight on to GameServices.SingIn.
 */
using UnityEngine;

public class StartGoogleServices : MonoBehaviour
{
    public void Autenticate()
    {
        GameServices.SingIn();
    }
}
