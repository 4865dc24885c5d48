/*
 * Serializes any Entity as just its name and, when reading, resolves that name back to the entity
 * with the same name among the settings service's game entities.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

public class EntitiesJsonConverter : JsonConverter
{
    private ISettingsService _settingsService;

    private ISettingsService Settings
    {
        get
        {
            if (_settingsService == null)
            {
                _settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
            }

            return _settingsService;
        }
    }

    public override bool CanConvert(Type objectType)
    {
        return typeof(Entity).IsAssignableFrom(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var entityName = reader.Value as string;
        // An unknown name or a non-string token yields null rather than an error.
        return Settings.GetAllGameEntities().FirstOrDefault(e => e.Name == entityName);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var entity = (Entity) value;

        writer.WriteValue(entity.Name);
    }
}
