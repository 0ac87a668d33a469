/*
 * Holds one fire setting as two sets of particle values, main and front: size, radius, speed and
 * lifetime. The constructor copies its eight arguments in that order. [System.Serializable] lets
 * Unity store it in inspector fields.
 */
using UnityEngine;

[System.Serializable]
public class FireState
{
    public float size;
    public float radius;
    public float speed;
    public float lifetime;

    public float frontSize;
    public float frontRadius;
    public float frontSpeed;
    public float frontLifetime;

    public FireState(float _size, float _radius, float _speed, float _lifetime, float _frontSize, float _frontRadius, float _frontSpeed, float _frontLifetime)
    {
        size = _size;
        radius = _radius;
        speed = _speed;
        lifetime = _lifetime;
        frontSize = _frontSize;
        frontRadius = _frontRadius;
        frontSpeed = _frontSpeed;
        frontLifetime = _frontLifetime;
    }

}
