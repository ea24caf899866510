/*
 * Factory type built from a Zenject container and a configuration; it exposes
 * InstantiateExecutionFSM, which has no statements.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Execution
{
    public class ProductExecutionFlowFactory
    {
        public ProductExecutionFlowFactory(DiContainer _container, TellaDor.Configuration.IConfiguration configuration)
        {
        }

        public void InstantiateExecutionFSM()
        {
        }
    }

}
