using UnityEngine;

namespace minimap
{
/// <summary>
/// Script auxiliar del minimapa que permite hacer que la visión de la cámara auxiliar del minimapa siga al jugador, así como que
/// gire junto con el jugador.
/// </summary>
public class JALTALORSmoothFollow : MonoBehaviour 
{
    //Componente Transform al cuál seguirá.
    [SerializeField] private Transform target;

    //Distancia a la que estará de distancia.
    [SerializeField] private float distance = 10.0f;
    //Altura a la que estará la vista de la cámara sobre el objetivo a seguir.
    [SerializeField]  private float height = 5.0f;

    //Velocidad que tardará en girar sobre el eje cuando el objetivo gire.
    [SerializeField] private float rotationDamping;
    //Velocidad que tardará en subir y bajar con el objetivo.
    [SerializeField] private float heightDamping ;

    /// <summary>
    /// Can be reassigned at runtime. While the target is null, the camera stays where it is.
    /// </summary>
    public Transform Target
    {
      set { target = value; }
      get { return target; }
    }
   
	/// <summary>
	/// Configuración de la cámara del minimapa para que se mueva a la par que el jugador.
	/// </summary>
    void LateUpdate()
    {
        // Si no encuentra el objetivo, la función "LateUpdate()" terminará.
        if (!target)
            return;

        // Declaración de las variables que se utilizarán para actualizar el ángulo y la altura de la cámara.
        float wantedRotationAngle = target.eulerAngles.y;
        // The camera aims for a fixed offset above the target's current height.
        float wantedHeight = target.position.y + height;

        // Se inicializa la variable del ángulo actual de la cámara, así como la altura actual de la misma.
        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        // Se actualiza el ángulo de la cámara hacia su destino con base en el tiempo real.
        currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // Se actualiza la altura de la cámara a su destino con base en el tiempo real.
        currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        // Se inicializa la rotación actual de la cámara con el "Quaternion" de "currentRotationAngle".
        Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

        // Se actualiza la posición de la cámara con base en la posición del componente "Transform" de "target"
        transform.position = target.position;

        // La posición de la cámara en el eje Z se actualiza según la rotación actual de la misma y se le resta la distancia que se ajustó.
        transform.position -= currentRotation * Vector3.forward * distance;

        // Se actualiza la posición del eje "Y" de la cámara con base en la posición actual de la misma.
        transform.position = new Vector3 (transform.position.x, currentHeight, transform.position.z);

    }
}
}
