/*
 * Saves the machineSettingsData field to XML and loads it back, at a path built from the
 * MACHINE_TAG of a MachineSettings component on the same GameObject. Save and Load both look up
 * the tag first, and if the component is missing or the tag is null or empty they only log and
 * return.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace MelriRia {
    public class MachineSettingsEditor : MonoBehaviour {

        public MachineSettingsData machineSettingsData;

        void Start() {
        }

        void Update() {
        }

        private string readMachineTag() {
            var machine = GetComponent<MachineSettings>();
            string id = string.Empty;
            if(machine != null) {
                id = machine.MACHINE_TAG;
            }

            return id;
        }

        public void Save() {

            string id = readMachineTag();
            if (string.IsNullOrEmpty(id)) {
                Debug.Log("Can't save the machine settings, machineTag is not defined.");
                return;
            }

            // The path is relative to the process working directory. StreamWriter creates or
            // overwrites the file, but it throws if the tag's folder under Assets/Content does not
            // exist.
            string path = string.Format("Assets/Content/{0}/MachineSettings.xml", id);
            Debug.Log(string.Format("Saving machine settings to {0}", path));
            XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
            StreamWriter writer = new StreamWriter(path);
            serializer.Serialize(writer, machineSettingsData);
            writer.Close();
        }

        public void Load() {

            string id = readMachineTag();
            if (string.IsNullOrEmpty(id)) {
                Debug.Log("Can't load the machine settings, machineTag is not defined.");
                return;
            }

            string path = string.Format("Assets/Content/{0}/MachineSettings.xml", id);
            Debug.Log(string.Format("Loading machine settings from {0}", path));
            XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
            StreamReader reader = new StreamReader(path);
            // Replaces the reference instead of filling in the old object, so anything still
            // holding the previous instance keeps its old values.
            machineSettingsData = (MachineSettingsData)serializer.Deserialize(reader);
            reader.Close();
        }
    }
}
