namespace TellaDor.Services.Audio
{
    /// <summary>
    /// The names of the sound bank's events, parameters, switches, states and auxiliary sends, one
    /// shared id each.
    /// </summary>
    public static class AudioConstants
    {
        /// <summary>
        /// Events to play (PlayEvent).
        /// </summary>
        public static class Event
        {
            /// <summary>
            /// Fields are static readonly rather than const, because only primitive types and
            /// strings can be const. Each ID is created once, when the class is first used.
            /// </summary>
            public static readonly AudioID Amb1_On = new AudioID("Amb1_On");
            public static readonly AudioID Amb_Off = new AudioID("Amb_Off");
            public static readonly AudioID Amb_On = new AudioID("Amb_On");
            /// <summary>
            /// Event.Aquaplaning and Parameters.Aquaplaning hold the same string. They are separate
            /// fields, and the class chosen decides which call uses which.
            /// </summary>
            public static readonly AudioID Aquaplaning = new AudioID("Aquaplaning");
            public static readonly AudioID Arm_Pull_On = new AudioID("Arm_Pull_On");
            public static readonly AudioID Arm_Push_On = new AudioID("Arm_Push_On");
            public static readonly AudioID Blind_Sensor_Off = new AudioID("Blind_Sensor_Off");
            public static readonly AudioID Blind_Sensor_On = new AudioID("Blind_Sensor_On");
            public static readonly AudioID Blowout = new AudioID("Blowout");
            public static readonly AudioID Blowout_Off = new AudioID("Blowout_Off");
            public static readonly AudioID Bus_Close_Door = new AudioID("Bus_Close_Door");
            public static readonly AudioID Bus_Entities = new AudioID("Bus_Entities");
            public static readonly AudioID Bus_Open_Door = new AudioID("Bus_Open_Door");
            public static readonly AudioID Bus_Stop_Bell = new AudioID("Bus_Stop_Bell");
            public static readonly AudioID Byke_Entities = new AudioID("Byke_Entities");
            public static readonly AudioID Calado = new AudioID("Calado");
            public static readonly AudioID CarRidging_On = new AudioID("CarRidging_On");
            public static readonly AudioID CarWading_On = new AudioID("CarWading_On");
            public static readonly AudioID Car_Entities = new AudioID("Car_Entities");
            public static readonly AudioID Chains_Off = new AudioID("Chains_Off");
            public static readonly AudioID Chains_On = new AudioID("Chains_On");
            public static readonly AudioID Collision = new AudioID("Collision");
            public static readonly AudioID Collision_Hard = new AudioID("Collision_Hard");
            public static readonly AudioID Collision_Low = new AudioID("Collision_Low");
            public static readonly AudioID Collision_Mid = new AudioID("Collision_Mid");
            public static readonly AudioID Contacto = new AudioID("Contacto");
            public static readonly AudioID Cough = new AudioID("Cough");
            public static readonly AudioID Crossing_Train = new AudioID("Crossing_Train");
            public static readonly AudioID Crowd_Bus_In = new AudioID("Crowd_Bus_In");
            public static readonly AudioID Drop_Earth_Off = new AudioID("Drop_Earth_Off");
            public static readonly AudioID Drop_Earth_On = new AudioID("Drop_Earth_On");
            public static readonly AudioID ElectricEngine_On = new AudioID("ElectricEngine_On");
            public static readonly AudioID Encendido_On = new AudioID("Encendido_On");
            public static readonly AudioID Entrance_Ramp = new AudioID("Entrance_Ramp");
            public static readonly AudioID Fork_Movement_DOWN = new AudioID("Fork_Movement_DOWN");
            public static readonly AudioID Fork_Movement_L = new AudioID("Fork_Movement_L");
            public static readonly AudioID Fork_Movement_Pitch_DOWN = new AudioID("Fork_Movement_Pitch_DOWN");
            public static readonly AudioID Fork_Movement_Pitch_UP = new AudioID("Fork_Movement_Pitch_UP");
            public static readonly AudioID Fork_Movement_R = new AudioID("Fork_Movement_R");
            public static readonly AudioID Fork_Movement_UP = new AudioID("Fork_Movement_UP");
            public static readonly AudioID Fork_Slide_Off = new AudioID("Fork_Slide_Off");
            public static readonly AudioID Fork_Slide_On = new AudioID("Fork_Slide_On");
            public static readonly AudioID Gear = new AudioID("Gear");
            public static readonly AudioID Gear_Grinds = new AudioID("Gear_Grinds");
            public static readonly AudioID Hit_Fork = new AudioID("Hit_Fork");
            public static readonly AudioID Horn_Off = new AudioID("Horn_Off");
            public static readonly AudioID Horn_On = new AudioID("Horn_On");
            public static readonly AudioID Interior_Off = new AudioID("Interior_Off");
            public static readonly AudioID Interior_On = new AudioID("Interior_On");
            public static readonly AudioID Interior_Velocity = new AudioID("Interior_Velocity");
            public static readonly AudioID Joint_In = new AudioID("Joint_In");
            public static readonly AudioID Joint_Out = new AudioID("Joint_Out");
            public static readonly AudioID Marcha_In = new AudioID("Marcha_In");
            public static readonly AudioID Moto_Entities = new AudioID("Moto_Entities");
            public static readonly AudioID Motor_In = new AudioID("Motor_In");
            public static readonly AudioID Motor_In_4x4 = new AudioID("Motor_In_4x4");
            public static readonly AudioID Motor_Off = new AudioID("Motor_Off");
            public static readonly AudioID Motor_Off_4x4 = new AudioID("Motor_Off_4x4");
            public static readonly AudioID Motor_On = new AudioID("Motor_On");
            public static readonly AudioID Motor_On_4x4 = new AudioID("Motor_On_4x4");
            public static readonly AudioID Motor_Out = new AudioID("Motor_Out");
            public static readonly AudioID Movement = new AudioID("Movement");
            public static readonly AudioID Movement_Bus = new AudioID("Movement_Bus");
            public static readonly AudioID Movement_Truck = new AudioID("Movement_Truck");
            /// <summary>
            /// Event.None and Switch.None_ are separate fields with different strings.
            /// </summary>
            public static readonly AudioID None = new AudioID("None");
            public static readonly AudioID On_Surface_Wind = new AudioID("On_Surface_Wind");
            public static readonly AudioID Piloto_Error = new AudioID("Piloto_Error");
            public static readonly AudioID PoliceSiren = new AudioID("PoliceSiren");
            public static readonly AudioID Retarder_On = new AudioID("Retarder_On");
            public static readonly AudioID Reverse_Off = new AudioID("Reverse_Off");
            public static readonly AudioID Reverse_On = new AudioID("Reverse_On");
            public static readonly AudioID Rolling_Off = new AudioID("Rolling_Off");
            public static readonly AudioID Rolling_On = new AudioID("Rolling_On");
            public static readonly AudioID Sensor_Park_On = new AudioID("Sensor_Park_On");
            public static readonly AudioID SholveArm_Stop = new AudioID("SholveArm_Stop");
            public static readonly AudioID Sholve_InOut_Off = new AudioID("Sholve_InOut_Off");
            public static readonly AudioID Sholve_In_On = new AudioID("Sholve_In_On");
            public static readonly AudioID Sholve_On_Pull = new AudioID("Sholve_On_Pull");
            public static readonly AudioID Sholve_On_Push = new AudioID("Sholve_On_Push");
            public static readonly AudioID Siren_Off = new AudioID("Siren_Off");
            public static readonly AudioID Siren_On = new AudioID("Siren_On");
            public static readonly AudioID Skid_Off = new AudioID("Skid_Off");
            public static readonly AudioID Skid_On = new AudioID("Skid_On");
            public static readonly AudioID Speedlimitwarning = new AudioID("Speedlimitwarning");
            public static readonly AudioID Stabilizer_Off = new AudioID("Stabilizer_Off");
            public static readonly AudioID Stabilizer_On = new AudioID("Stabilizer_On");
            public static readonly AudioID T_Lights_On = new AudioID("T_Lights_On");
            public static readonly AudioID Telephone = new AudioID("Telephone");
            public static readonly AudioID Test_Off = new AudioID("Test_Off");
            public static readonly AudioID Test_On = new AudioID("Test_On");
            public static readonly AudioID Ticket_Validation = new AudioID("Ticket_Validation");
            public static readonly AudioID Van_Entities = new AudioID("Van_Entities");
            public static readonly AudioID Weather_Off = new AudioID("Weather_Off");
            public static readonly AudioID Weather_On = new AudioID("Weather_On");
        }

        /// <summary>
        /// Game parameters (SetValue).
        /// </summary>
        public static class Parameters
        {
            /// <summary>
            /// Every game parameter is its own field here, even where names look alike.
            /// </summary>
            public static readonly AudioID Aquaplaning = new AudioID("Aquaplaning");
            public static readonly AudioID Crowd_Intensity_Bus_In = new AudioID("Crowd_Intensity_Bus_In");
            public static readonly AudioID Distance = new AudioID("Distance");
            public static readonly AudioID Pitch = new AudioID("Pitch");
            /// <summary>
            /// RPM_4x4 and Rpm_4x4 differ only in letter case. Both are declared, and callers pick
            /// one by field name.
            /// </summary>
            public static readonly AudioID RPM_4x4 = new AudioID("RPM_4x4");
            public static readonly AudioID RPM_Entities = new AudioID("RPM_Entities");
            public static readonly AudioID Rpm = new AudioID("Rpm");
            public static readonly AudioID Rpm_4x4 = new AudioID("Rpm_4x4");
            public static readonly AudioID Tilt = new AudioID("Tilt");
            /// <summary>
            /// Velocidad and Velocity are two distinct parameters.
            /// </summary>
            public static readonly AudioID Velocidad = new AudioID("Velocidad");
            public static readonly AudioID Velocity = new AudioID("Velocity");
            public static readonly AudioID Velocity_Electric = new AudioID("Velocity_Electric");
            public static readonly AudioID WeatherVolume = new AudioID("WeatherVolume");
        }

        /// <summary>
        /// Switch values, set per object (SetSwitch).
        /// </summary>
        public static class Switch
        {
            /// <summary>
            /// Collision_Material_* and Collisions_Materials_* are two separate sets. Concrete
            /// appears in both under different strings.
            /// </summary>
            public static readonly AudioGroupID Collision_Material_Box = new AudioGroupID("Collision_Material_Box");
            public static readonly AudioGroupID Collision_Material_Can = new AudioGroupID("Collision_Material_Can");
            public static readonly AudioGroupID Collision_Material_Concrete = new AudioGroupID("Collision_Material_Concrete");
            public static readonly AudioGroupID Collision_Material_Container = new AudioGroupID("Collision_Material_Container");
            public static readonly AudioGroupID Collision_Material_Shelving = new AudioGroupID("Collision_Material_Shelving");
            public static readonly AudioGroupID Collisions_Materials_Concrete = new AudioGroupID("Collisions_Materials_Concrete");
            public static readonly AudioGroupID Collisions_Materials_Meat = new AudioGroupID("Collisions_Materials_Meat");
            public static readonly AudioGroupID Collisions_Materials_Metal = new AudioGroupID("Collisions_Materials_Metal");
            public static readonly AudioGroupID Collisions_Materials_No_Material = new AudioGroupID("Collisions_Materials_No_Material");
            public static readonly AudioGroupID Collisions_Materials_Plastic = new AudioGroupID("Collisions_Materials_Plastic");
            public static readonly AudioGroupID Collisions_Materials_Wood = new AudioGroupID("Collisions_Materials_Wood");
            public static readonly AudioGroupID None_ = new AudioGroupID("None_");
            /// <summary>
            /// Rodadura_Rodadura_* and Rolling_* are parallel rolling-surface sets, and both are
            /// declared.
            /// </summary>
            public static readonly AudioGroupID Rodadura_Rodadura_Asfalto = new AudioGroupID("Rodadura_Rodadura_Asfalto");
            public static readonly AudioGroupID Rodadura_Rodadura_Hierba = new AudioGroupID("Rodadura_Rodadura_Hierba");
            public static readonly AudioGroupID Rodadura_Rodadura_Tierra = new AudioGroupID("Rodadura_Rodadura_Tierra");
            public static readonly AudioGroupID Rolling_Asphalt = new AudioGroupID("Rolling_Asphalt");
            public static readonly AudioGroupID Rolling_Earth = new AudioGroupID("Rolling_Earth");
            public static readonly AudioGroupID Sirens_Ambulance = new AudioGroupID("Sirens_Ambulance");
            public static readonly AudioGroupID Sirens_Fire = new AudioGroupID("Sirens_Fire");
            public static readonly AudioGroupID Sirens_Police = new AudioGroupID("Sirens_Police");
            /// <summary>
            /// Skid_Skid_* and Skid_Surface_Skid_* are parallel skid-surface sets, and both are
            /// declared.
            /// </summary>
            public static readonly AudioGroupID Skid_Skid_Asfalto = new AudioGroupID("Skid_Skid_Asfalto");
            public static readonly AudioGroupID Skid_Skid_Hierba = new AudioGroupID("Skid_Skid_Hierba");
            public static readonly AudioGroupID Skid_Skid_Tierra = new AudioGroupID("Skid_Skid_Tierra");
            public static readonly AudioGroupID Skid_Surface_Skid_Earth = new AudioGroupID("Skid_Surface_Skid_Earth");
            public static readonly AudioGroupID Skid_Surface_Skid_Wet = new AudioGroupID("Skid_Surface_Skid_Wet");
            public static readonly AudioGroupID Traffic_Lights_Green = new AudioGroupID("Traffic_Lights_Green");
            public static readonly AudioGroupID Traffic_Lights_Red = new AudioGroupID("Traffic_Lights_Red");
            /// <summary>
            /// The entity velocity switch has four levels, from Idle through Low and Mid to High.
            /// </summary>
            public static readonly AudioGroupID Velocity_Entities_High = new AudioGroupID("Velocity_Entities_High");
            public static readonly AudioGroupID Velocity_Entities_Idle = new AudioGroupID("Velocity_Entities_Idle");
            public static readonly AudioGroupID Velocity_Entities_Low = new AudioGroupID("Velocity_Entities_Low");
            public static readonly AudioGroupID Velocity_Entities_Mid = new AudioGroupID("Velocity_Entities_Mid");
            /// <summary>
            /// Each weather kind (hail, rain, snow) has Low, Mid and High values.
            /// </summary>
            public static readonly AudioGroupID Weather_Hail_High = new AudioGroupID("Weather_Hail_High");
            public static readonly AudioGroupID Weather_Hail_Low = new AudioGroupID("Weather_Hail_Low");
            public static readonly AudioGroupID Weather_Hail_Mid = new AudioGroupID("Weather_Hail_Mid");
            public static readonly AudioGroupID Weather_Rain_High = new AudioGroupID("Weather_Rain_High");
            public static readonly AudioGroupID Weather_Rain_Low = new AudioGroupID("Weather_Rain_Low");
            public static readonly AudioGroupID Weather_Rain_Mid = new AudioGroupID("Weather_Rain_Mid");
            public static readonly AudioGroupID Weather_Snow_High = new AudioGroupID("Weather_Snow_High");
            public static readonly AudioGroupID Weather_Snow_Low = new AudioGroupID("Weather_Snow_Low");
            public static readonly AudioGroupID Weather_Snow_Mid = new AudioGroupID("Weather_Snow_Mid");
        }

        /// <summary>
        /// State values, set globally (SetState).
        /// </summary>
        public static class State
        {
            /// <summary>
            /// The door states are separate from the Bus_Open_Door and Bus_Close_Door events. One
            /// is set with SetState, the other played with PlayEvent.
            /// </summary>
            public static readonly AudioGroupID Door_Bus_Close = new AudioGroupID("Door_Bus_Close");
            public static readonly AudioGroupID Door_Bus_Open = new AudioGroupID("Door_Bus_Open");
            /// <summary>
            /// The retarder has six states, Position0 through Position5.
            /// </summary>
            public static readonly AudioGroupID Retarder_Position0 = new AudioGroupID("Retarder_Position0");
            public static readonly AudioGroupID Retarder_Position1 = new AudioGroupID("Retarder_Position1");
            public static readonly AudioGroupID Retarder_Position2 = new AudioGroupID("Retarder_Position2");
            public static readonly AudioGroupID Retarder_Position3 = new AudioGroupID("Retarder_Position3");
            public static readonly AudioGroupID Retarder_Position4 = new AudioGroupID("Retarder_Position4");
            public static readonly AudioGroupID Retarder_Position5 = new AudioGroupID("Retarder_Position5");
            /// <summary>
            /// Tunnel_In and Tunnel_Out are the two values of the tunnel state.
            /// </summary>
            public static readonly AudioGroupID Tunnel_In = new AudioGroupID("Tunnel_In");
            public static readonly AudioGroupID Tunnel_Out = new AudioGroupID("Tunnel_Out");
        }

        /// <summary>
        /// Auxiliary buses (SetAuxiliarySend).
        /// </summary>
        public static class AuxiliarySends
        {
            /// <summary>
            /// The two reverb buses for SetAuxiliarySend.
            /// </summary>
            public static readonly AudioGroupID Reverb_Container = new AudioGroupID("Reverb_Container");
            public static readonly AudioGroupID Reverb_Room = new AudioGroupID("Reverb_Room");
        }
    }
}
