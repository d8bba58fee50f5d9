using TELVEZO.Books;
using TELVEZO.SurvivalSystem;
using UnityEngine;
using VRTK;
using Xunit;
using static TELVEZO.Tests.SurvivalTests;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Survival system II: bow, book, building plan, fishing, crafting, vehicles and backpack, wired as prefabs.
    /// </summary>
    public class SurvivalTests2 : GameTest
    {
        static GameObject Hand(string name)
        {
            var hand = new GameObject(name);
            hand.AddComponent<VRTK_InteractGrab>();
            hand.AddComponent<VRTK_ControllerEvents>();
            return hand;
        }

        static VRTK_InteractableObject Touchable(GameObject go)
        {
            var io = go.AddComponent<VRTK_InteractableObject>();
            io.isGrabbable = true;
            return io;
        }

        [Fact]
        public void BookOpensOnUseTurnsBySidesClosesFromFirstPageAndIsReadOnce()
        {
            GameObject left = null, right = null;
            var pages = new GameObject[3];
            var book = Scene("Book", g =>
            {
                Touchable(g);
                var b = g.AddComponent<Book>();
                b.leftSide = left = Child(g, "Left");
                b.rightSide = right = Child(g, "Right");
                Touchable(left);
                Touchable(right);
                var powerBook = Child(g, "Pages").AddComponent<PowerBook>();
                for (int i = 0; i < pages.Length; i++) pages[i] = Child(powerBook.gameObject, "Page" + i);
                powerBook.pages = pages;
            }).GetComponent<Book>();
            int read = 0;
            book.onBookReadEvent.AddListener(() => read++);
            var hand = Hand("RightController");
            UnityHost.Step();
            Assert.False(left.activeSelf);
            Assert.False(pages[0].activeSelf);

            var io = book.GetComponent<VRTK_InteractableObject>();
            io.Grab(hand);
            io.Use(hand);
            Assert.True(pages[0].activeSelf);
            Assert.True(left.activeSelf);

            void Touch(GameObject side) { side.GetComponent<VRTK_InteractableObject>().Touch(hand); side.GetComponent<VRTK_InteractableObject>().Untouch(hand); }
            Touch(right);
            Assert.True(pages[1].activeSelf);
            Touch(left);
            Touch(left);
            Assert.Equal(PowerBook.BookState.CLOSED, book.GetComponentInChildren<PowerBook>().GetBookState());
            Assert.False(left.activeSelf);
            Assert.False(pages[0].activeSelf);

            Touch(right);
            Touch(right);
            Touch(right);
            Assert.True(pages[2].activeSelf);
            Assert.Equal(0, read);
            Touch(right);
            Assert.Equal(1, read);
            Assert.False(pages[2].activeSelf);
            Assert.True(book.GetComponentInChildren<PowerBook>().IsFirstPage());
        }

        [Fact]
        public void NotchNocksOnHeldBowDrawnArrowFliesAndSticksWhereItHits()
        {
            Transform nockingPoint = null;
            var bow = Scene("Bow", g =>
            {
                Touchable(g);
                var model = Child(g, "Model");
                var animation = model.AddComponent<Animation>();
                animation.AddClip(new AnimationClip(), "BowPullAnimation");
                model.AddComponent<BowAnimation>().animationTimeline = animation;
                var handle = Child(g, "Handle");
                handle.AddComponent<BoxCollider>().isTrigger = true;
                nockingPoint = Child(handle, "NockingPoint").transform;
                handle.AddComponent<BowHandle>().arrowNockingPoint = nockingPoint;
                g.AddComponent<BowAim>();
            });
            var notch = Scene("ArrowNotch", g =>
            {
                Touchable(g);
                g.AddComponent<Rigidbody>().isKinematic = true;
                g.AddComponent<SphereCollider>();
                g.AddComponent<VRTK.Highlighters.VRTK_BaseHighlighter>();
                g.AddComponent<ArrowNotch>();
                Child(g, "Arrow").AddComponent<Arrow>().gameObject.AddComponent<CapsuleCollider>();
            });
            notch.transform.position = new Vector3(0f, 0f, -0.2f);
            var arrow = notch.GetComponentInChildren<Arrow>();
            var bowHand = Hand("LeftController");
            var pullHand = Hand("RightController");
            UnityHost.Step();

            notch.GetComponent<VRTK_InteractableObject>().Grab(pullHand);
            UnityHost.Contact(notch.GetComponent<Collider>(), bow.GetComponentInChildren<BoxCollider>());
            Assert.NotEqual(nockingPoint, arrow.transform.parent);
            bow.GetComponent<VRTK_InteractableObject>().Grab(bowHand);
            UnityHost.Contact(notch.GetComponent<Collider>(), bow.GetComponentInChildren<BoxCollider>());
            UnityHost.Step();
            Assert.True(notch == null);
            Assert.Equal(nockingPoint, arrow.transform.parent);

            pullHand.transform.position = new Vector3(0f, 0f, -0.3f);
            UnityHost.Step();
            var pull = bow.GetComponentInChildren<Animation>()["BowPullAnimation"];
            Assert.Equal(0.5f, pull.time, 3);
            Assert.Equal(0f, pull.speed);
            Assert.Equal(-0.3f, arrow.transform.localPosition.z, 3);

            pullHand.GetComponent<VRTK_ControllerEvents>().PressTrigger();
            var holder = arrow.transform.parent;
            Assert.Equal("ArrowNotch", holder.name);
            Assert.True(holder.gameObject.activeInHierarchy);
            Assert.Equal(20f, holder.GetComponent<Rigidbody>().velocity.z, 3);
            Assert.Equal(0f, pull.time);
            UnityHost.Step();
            Assert.True(arrow.transform.position.z > -0.3f);

            var tree = new GameObject("Tree").AddComponent<BoxCollider>();
            UnityHost.Contact(arrow.GetComponent<Collider>(), tree);
            Assert.Equal(tree.transform, holder.parent);
            Assert.True(holder.GetComponent<Rigidbody>().isKinematic);
            UnityHost.Step();
            Assert.Null(holder.GetComponent<VRTK.Highlighters.VRTK_BaseHighlighter>());
        }
    }
}
