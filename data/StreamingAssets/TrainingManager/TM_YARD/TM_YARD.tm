<?xml version="1.0" encoding="utf-8"?>
<ExercisesDB>
  <ExerciseTemplate id="TM_YARD" title="Yard laps" description="Two laps of the yard" sessionTime="600" scenery="Testland">
    <Parameters>
      <parameter key="SCENARIO" value="Testland"><value>Testland</value></parameter>
      <parameter key="VEHICLE_TYPE" value="TRUCK_R440"><value>TRUCK_R440</value></parameter>
      <parameter key="TRANSMISSION_TYPE" value="AUTOMATIC"><value>AUTOMATIC</value></parameter>
      <parameter key="WEATHER_TYPE" value="SUNNY"><value>SUNNY</value></parameter>
      <parameter key="WEATHER_INTENSITY" value="LOW"><value>LOW</value></parameter>
      <parameter key="SESSION_TIME" value="600"><value>600</value></parameter>
    </Parameters>
    <TrainingManagerExercise version="3.1" product="SIM" country="ES" language="EN" evaluationModeObjectives="true" totalLicensePoints="12">
      <options showGoalsAtStart="false" showInfractionCounter="true" showInfractionPopups="false" />
      <goals>
        <goal alias="goal_laps" repetitions="2" />
        <goal alias="goal_park" repetitions="1" />
      </goals>
      <runtimescripts>
        <script method="OnStart" filename="yard_start" folder="TM_YARD" />
      </runtimescripts>
      <uservehiclescripts>
        <script method="OnCollision" filename="yard_broken" folder="TM_YARD" />
      </uservehiclescripts>
    </TrainingManagerExercise>
  </ExerciseTemplate>
</ExercisesDB>
