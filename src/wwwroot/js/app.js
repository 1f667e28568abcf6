// The functions the Blazor client calls through IJSRuntime, and the click handlers that close the
// panels they open. Selectors come from C# as "#id", and some ids start with a digit ("#0", "#12"),
// which querySelector refuses, so elements are looked up by id.
(function () {
    function byId(selector) {
        return document.getElementById(String(selector).replace(/^#/, ''));
    }

    // Moves the class to the element, away from the others of its list.
    function moveClass(selector, className) {
        var element = byId(selector);
        if (!element) return;
        var list = element.closest('ul, .filter-tope-group') || document;
        list.querySelectorAll('.' + className).forEach(function (other) { other.classList.remove(className); });
        element.classList.add(className);
    }

    // Shows the grid items that match the active type button's data-filter; "*" shows them all.
    function filterGrid() {
        var active = document.querySelector('.filter-tope-group .how-active1');
        var filter = active ? active.getAttribute('data-filter') : '*';
        document.querySelectorAll('.isotope-grid .isotope-item').forEach(function (item) {
            item.style.display = filter === '*' || item.matches(filter) ? '' : 'none';
        });
    }

    function showModal() {
        document.querySelectorAll('.js-modal1').forEach(function (modal) { modal.classList.add('show-modal1'); });
    }

    window.loadScript = function (src) {
        if (document.querySelector('script[src="' + src + '"]')) return;
        var script = document.createElement('script');
        script.src = src;
        document.body.appendChild(script);
    };
    window.addcartnotifyicon = function () {
        document.querySelectorAll('[id="cartnotificationicon"]').forEach(function (icon) { icon.classList.add('show-notify'); });
    };
    window.removecartnotifyicon = function () {
        document.querySelectorAll('[id="cartnotificationicon"]').forEach(function (icon) { icon.classList.remove('show-notify'); });
    };
    window.basket = function (selector) {
        var panel = byId(selector);
        if (panel) panel.classList.add('show-header-cart');
    };
    window.closebasketwindow = function () {
        document.querySelectorAll('.js-panel-cart').forEach(function (panel) { panel.classList.remove('show-header-cart'); });
    };
    window.accountsidebar = function (selector) {
        var sidebar = byId(selector);
        if (sidebar) sidebar.classList.add('show-sidebar');
    };
    window.selectmenu = function (selector) { moveClass(selector, 'active-menu'); };
    window.selectCategory = function (selector) { moveClass(selector, 'filter-link-active'); };
    window.selectOrderBy = function (selector) { moveClass(selector, 'filter-link-active'); };
    window.isotope = filterGrid;
    window.selecttype = function (selector) {
        moveClass(selector, 'how-active1');
        filterGrid();
    };
    window.quickmodel = showModal;
    window.showquickmodel = showModal;

    document.addEventListener('click', function (event) {
        var target = event.target;
        if (target.closest('.js-hide-modal1')) {
            target.closest('.js-modal1').classList.remove('show-modal1');
        }
        if (target.closest('.js-hide-cart')) {
            target.closest('.js-panel-cart').classList.remove('show-header-cart');
        }
        if (target.closest('.js-hide-sidebar')) {
            target.closest('.js-sidebar').classList.remove('show-sidebar');
        }
    });
})();
