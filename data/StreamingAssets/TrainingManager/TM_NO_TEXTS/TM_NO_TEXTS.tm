<?xml version="1.0" encoding="utf-8"?>
<ExercisesDB>
  <ExerciseTemplate id="TM_NO_TEXTS" title="No texts" description="An exercise whose locutions folder is missing" sessionTime="0" scenery="Testland">
    <Parameters>
      <parameter key="SCENARIO" value="Testland"><value>Testland</value></parameter>
    </Parameters>
    <TrainingManagerExercise version="3.1" product="SIM">
      <options showGoalsAtStart="true" showInfractionCounter="true" showInfractionPopups="true" />
      <goals>
        <goal alias="goal_cones" repetitions="5" />
      </goals>
    </TrainingManagerExercise>
  </ExerciseTemplate>
</ExercisesDB>
