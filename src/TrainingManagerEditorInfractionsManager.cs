/*
 * Edits the infractions of the exercise held by the ExerciseTemplate given to Init, keyed by
 * string id, and separately fetches a catalogue of infraction ids and descriptions over SOAP.
 * RequestInfractions builds a request from configuration values, sends it and hands the reply
 * string to ResponseInfractions, which fills the dictionary that GetInfractions returns. Validate
 * returns 12 when an id occurs more than once and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Validation;
using MojoSharp.Parseator.Validation;
using MojoSharp.Parseator;
using TrainingManager;
using TellaDor.Configuration;
using TellaDor.Services;

public class TrainingManagerEditorInfractionsManager : ITrainingManagerEditorItemsManager<TMInfraction, string> {

    /// <summary>
    /// Maps infraction id to description from the latest non-empty reply; GetInfractions hands out
    /// this same instance, so callers see later refreshes.
    /// </summary>
    private Dictionary<string, string> infractionsFromSocrates = new Dictionary<string, string>();
    /// <summary>
    /// Set to false when a request starts and to true once the reply is handled, whether or not the
    /// reply is empty.
    /// </summary>
    public bool InfractionsLoaded { get; private set; }

    private TellaDor.ExerciseTemplate _exerciseTemplate;

    public string AddOrModify(TMInfraction item)
    {
        _exerciseTemplate.TrainingManagerExercise.AddInfraction(item);
        return item.Id;
    }

    public Dictionary<string, string> GetInfractions()
    {
        return infractionsFromSocrates;
    }

    /// <summary>
    /// Adds without checking for an existing id; duplicates surface only in Validate.
    /// </summary>
    public TMInfraction AddOrModify(string id, int points)
    {
        TMInfraction item = new TMInfraction(id, points);
        _exerciseTemplate.TrainingManagerExercise.AddInfraction(item);
        return item;
    }

    public void DeleteItem(string id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveInfraction(id);
    }

    public TMInfraction GetItem(string id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetInfraction(id);
    }

    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMInfraction item)
    {
        
    }

    /// <summary>
    /// Compares the string forms of the ids and requires exactly one match, so an id that no
    /// infraction has also returns false.
    /// </summary>
    public bool Unique(string id)
    {
        int count = 0;
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.Infractions) {
            if (item.Id.ToString().Equals(id.ToString())) {
                count++;
            }
        }

        return count == 1;
    }

    public int Validate()
    {
        if (ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.Infractions)) 
        {
            foreach (var item in _exerciseTemplate.TrainingManagerExercise.Infractions)
            {
                if (!Unique(item.Id.ToString()))
                {
                    return 12;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Request the infractions list from Socrates
    /// </summary>
    public void RequestInfractions(IConfiguration configuration)
    {
        InfractionsLoaded = false;
        ProductInfractionsRequestMessage message = new ProductInfractionsRequestMessage();
        String baseProduct;
        configuration.TryGetValue("Configuration_TMBaseProduct", out baseProduct);
        String country;
        configuration.TryGetValue("Configuration_Country", out country);
        int id;
        configuration.TryGetValue("Product_Id", out id);
        message.SoftwareType = id; 
        message.Country = country;
        String langest;
        configuration.TryGetValue("Configuration_Language", out langest);
        message.Languague = langest;
        String xmlMsg = XMLUtils.ConvertToString<ProductInfractionsRequestMessage>(message);
        SMKsocratesCOMDLL.socratesSOAP soapInfractions = new SMKsocratesCOMDLL.socratesSOAP();
        // The reply string is returned by sendSOAPMessage and handled at once, so the dictionary
        // is up to date by the time this method returns.
        ResponseInfractions(soapInfractions.sendSOAPMessage(xmlMsg));
    }

    private void ResponseInfractions(String xmlRes)
    {
        InfractionsLoaded = true;
        // A null or empty reply keeps the previous dictionary contents while still marking the
        // infractions as loaded.
        if (String.IsNullOrEmpty(xmlRes))
        {
            return;
        }
        infractionsFromSocrates.Clear();
        ProductInfractionsResponseMessage resMessage = XMLUtils.ParseMessage<ProductInfractionsResponseMessage>(xmlRes);
        foreach (var item in resMessage.infractions)
        {
            // Indexer assignment lets a repeated id overwrite its earlier description instead of
            // throwing.
            infractionsFromSocrates[item.Id] = item.Description;
        }

    }
}
