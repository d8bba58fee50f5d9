using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Saving and loading: the serializer, the slots on disk and the savables of a level.
    /// </summary>
    public class SaveTests : GameTest
    {
        [Fact]
        public void SerializerKeepsNestedDataDatesAndVectorsAndReadsBadInputAsNull()
        {
            var serializer = Make<Serializer>();
            var pose = new SavableTransformData { pos = new Vector3(1, 2, 3), rot = new Vector3(0, 90, 0), scale = Vector3.one };
            var level = new Dictionary<string, List<string>> { ["Crate"] = new List<string> { serializer.Serialize(pose), "2019-05-01T10:00:00" } };
            var when = new DateTime(2019, 5, 1, 10, 0, 0, DateTimeKind.Local);

            foreach (var compressed in new[] { false, true })
            {
                string text = compressed ? serializer.SerializeCompressed(level) : serializer.Serialize(level);
                var back = compressed ? serializer.DeserializeCompressed<Dictionary<string, List<string>>>(text) : serializer.Deserialize<Dictionary<string, List<string>>>(text);
                Assert.Equal("2019-05-01T10:00:00", back["Crate"][1]);
                var backPose = serializer.Deserialize<SavableTransformData>(back["Crate"][0]);
                Assert.Equal(new Vector3(1, 2, 3), backPose.pos);
                Assert.Equal(Vector3.one, backPose.scale);
            }
            Assert.Equal(when, serializer.DeserializeCompressed<DateTime>(serializer.SerializeCompressed(when)));

            Assert.Null(serializer.Deserialize<SavableTransformData>(""));
            Assert.Null(serializer.Deserialize<SavableTransformData>("{not json"));
            Assert.Null(serializer.DeserializeCompressed<SavableTransformData>("not base64!"));
            Assert.Null(serializer.DeserializeCompressed<SavableTransformData>(serializer.Serialize(pose)));
        }
    }
}
