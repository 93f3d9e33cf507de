/*
 * Drives a car with WheelColliders toward a point. GoTargetPosition sets the destination and
 * switches the camera to follow, and each Update then steers the front wheels, powers the rear
 * wheels and turns the body toward the target. Near the target the car brakes. Once it is slow
 * enough, resetTarget returns the camera to its main state and asks by dialog whether to enter the
 * site, and a yes loads the scene chosen by SetLocation.
 */
using UnityEngine;

public class RearWheelDrive : MonoBehaviour
{

    public float maxAngle = 15;
    public float maxTorque = 400;
    public GameObject wheelShape;
    private WheelCollider[] wheels;
    private float DeltaMagnitude = 5;
    private float inputSteer;
    private float inputTorque;
    /// <summary>
    /// Vector3.zero means no destination, so a target exactly at the world origin is never driven
    /// to.
    /// </summary>
    private Vector3 targetPosition = new Vector3(0, 0, 0);
    private float currentSpeed;
    private float decelerationSpeed = 500f;
    private bool braking = false;
    /// <summary>
    /// True while idle; Update only navigates while this is false.
    /// </summary>
    private bool vehicleArrives = true;
    private Rigidbody carRigid;
	CameraManager cam;
    public SceneLoader sceneLoader;

    //Carga la camara, los wheelcolliders y la forma de las ruedas
    public void Start()
    {
        carRigid = gameObject.GetComponent<Rigidbody>();
        GameObject camObj = GameObject.FindWithTag("MainCamera");
        cam = camObj.GetComponent<CameraManager>();

        wheels = GetComponentsInChildren<WheelCollider>();
        for (int i = 0; i < wheels.Length; ++i)
        {

            var wheel = wheels[i];

            if (wheelShape != null)
            {
                // Each wheel gets a copy of wheelShape as its child, which NavigateToPoint later
                // moves to the collider's pose.
                var ws = GameObject.Instantiate(wheelShape);
                ws.transform.parent = wheel.transform;
            }
        }
    }

    //Manda a llamar a NavigateToPoint para hacer el recorrido en cada frame
    public void Update()
    {
        if (!vehicleArrives) {
            NavigateToPoint();
        }
    }

    /// <summary>
    /// Steer and torque are fractions of the flattened local direction. Example: a target at local
    /// (3, 0, 4) has magnitude 5, so steer is 0.6 and torque is 0.8 − 0.6 = 0.2, which gives an
    /// angle of 9 and a torque of 80 with the defaults. A target behind the car makes torque
    /// negative.
    /// </summary>
    public void NavigateToPoint()
    {
        //Valida que haya un destino
        if (targetPosition != Vector3.zero)
        {
            //Transforma las coordenadas globales del destino en coordenadas locales
            Vector3 localTarget = transform.InverseTransformPoint(new Vector3(targetPosition.x, transform.position.y, targetPosition.z));

            //Calcula el % de giro de las llantas Delanteras
            inputSteer = localTarget.x / localTarget.magnitude;
            //Calcula el % de fuerza de las llantas Traseras
            inputTorque = localTarget.z / localTarget.magnitude - Mathf.Abs(inputSteer);

            //Si el carro esta a una distancia de 5 del destino, presiona los frenos
            if (localTarget.magnitude < DeltaMagnitude)
            {
                // Braking stays on until resetTarget clears it.
                braking = true;
            }

            //Calcula la diferencia entre las posiciones
            Vector3 relativePosition = targetPosition - transform.position;
            relativePosition.y = 0;
            //Calcula la rotacion del carro
            Quaternion rotation = Quaternion.LookRotation(relativePosition, Vector3.up);

            //Rota el carro
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 1 * Time.deltaTime);
            //Agrega velocidad al carro
            carRigid.AddRelativeForce(0, 0, 5);

            //Se calcula cual es el angulo de giro de las llantas
            float angle = maxAngle * inputSteer;
            //Cual es la fuerza que se aplicara a las ruedas
            float torque = maxTorque * inputTorque;

            //Recorre las ruedas
            foreach (WheelCollider wheel in wheels)
            {
                //Si es una llanta delantera, le aplica el angulo de giro
                if (wheel.transform.localPosition.z > 0)
                {
                    // Wheels ahead of the car's origin (local z above 0) steer, while those behind
                    // it get torque and brakes; a wheel at exactly 0 gets neither.
                    wheel.steerAngle = angle;
                }

                //Si es una rueda tracera, le aplica la fuerza
                if (wheel.transform.localPosition.z < 0)
                {
                    //Se le aplica la fuerza, pero si los frenos estan activados tendra el valor de la Deceleracion y el carro se detendra
                    wheel.motorTorque = torque;
                    if (!braking)
                    {
                        wheel.brakeTorque = 0;
                    }
                    else
                    {
                        wheel.brakeTorque = decelerationSpeed;
                        // While braking, a speed under 0.8 counts as arrival.
                        if (carRigid.velocity.magnitude < 0.8)
                        {
                            resetTarget();
                        }
                    }
                }

                //Si ya tiene el WheelShape lo posiciona en las ruedas
                if (wheelShape)
                {
                    Quaternion quat;
                    Vector3 pos;
                    wheel.GetWorldPose(out pos, out quat);
                    // Assumes the wheel's first child is the spawned wheelShape copy.
                    Transform shapeTransform = wheel.transform.GetChild(0);
                    shapeTransform.position = pos;
                    shapeTransform.rotation = quat;
                }

            }
        }
    }

    //Reinicia el target y pregunta si se desea ir a la formacion
    public void resetTarget()
    {
		// Clears the destination and braking so Update stops navigating, then asks the
		// "ask_fossils_formation" question, whose answer arrives in OnDialogComplete.
		cam.SetState(CameraManager.CameraStates.Normal);
        targetPosition = Vector3.zero;
        vehicleArrives = true;
        braking = false;
        GameDialogManager.Instance.OnQuestionOver += OnDialogComplete;
        GameDialogManager.Instance.ShowDialog("ask_fossils_formation", true);
    }

    int _nextScene;

    /// <summary>
    /// Both known indexes pick scene value 4; any other index leaves _nextScene as it was, which is
    /// 0 until first set.
    /// </summary>
    public void SetLocation(int pointIndex)
    {
        switch(pointIndex)
        {
            case 0:
                _nextScene = 4;
                break;
            case 1:
                _nextScene = 4;
                break;
        }
    }

    void OnDialogComplete(bool answer)
    {
        if (answer)
        {
            // The pending "Temp Location" becomes "Current Location", and the temporary key is
            // removed before the scene changes.
            PlayerPrefs.SetInt("Current Location", PlayerPrefs.GetInt("Temp Location"));
            PlayerPrefs.DeleteKey("Temp Location");

            if(!sceneLoader)
            {
                sceneLoader = GameObject.Find("SceneLoader").GetComponent<SceneLoader>();
            }

            // _nextScene is cast directly to a SceneLoader.Scenes value.
            sceneLoader.ChangeSceneByName((SceneLoader.Scenes) _nextScene);
        }
    }

    public void GoTargetPosition(Vector3 newPosition)
    {
		// Entering follow mode and clearing vehicleArrives is what lets Update start navigating.
		cam.SetState(CameraManager.CameraStates.FollowingPlayer);
        vehicleArrives = false;
        targetPosition = newPosition;
    }



}
