<?xml version="1.0" encoding="utf-8"?>
<ExercisesDB>
  <ExerciseTemplate id="TM_DOCK" title="Dock" description="Reverse to the dock" sessionTime="60" scenery="Testland">
    <Parameters>
      <parameter key="SCENARIO" value="Testland"><value>Testland</value></parameter>
      <parameter key="VEHICLE_TYPE" value="TRUCK_R440"><value>TRUCK_R440</value></parameter>
      <parameter key="TRANSMISSION_TYPE" value="AUTOMATIC"><value>AUTOMATIC</value></parameter>
      <parameter key="WEATHER_TYPE" value="SUNNY"><value>SUNNY</value><value>RAINY</value></parameter>
      <parameter key="WEATHER_INTENSITY" value="LOW"><value>LOW</value></parameter>
      <parameter key="SESSION_TIME" value="60"><value>60</value><value>600</value></parameter>
    </Parameters>
    <TrainingManagerExercise version="3.1" product="SIM" country="ES" language="EN" evaluationModeObjectives="true" totalLicensePoints="12">
      <options showGoalsAtStart="false" showInfractionCounter="true" showInfractionPopups="false" />
      <goals>
        <goal alias="goal_dock" repetitions="1" />
      </goals>
    </TrainingManagerExercise>
  </ExerciseTemplate>
</ExercisesDB>
